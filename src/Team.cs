/*
 * Stores a team's color, set once by the constructor and afterwards only readable through the
 * color property.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;

namespace Solrizo
{
    class Team
    {
        /// <summary>
        /// The White default is always replaced, since the only constructor assigns teamColor.
        /// </summary>
        private Color myColor = Color.White;        //team color, given to the constructor beforehand.

        public Team(Color teamColor)
        {
            myColor = teamColor;
        }

        public Color color                          //color accessor
        {
            get
            { return myColor; }
        }
    }
}
