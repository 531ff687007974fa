/*
 * Holds one player's controller index, colour, lives and gold, with no behaviour of its own.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
namespace Solrizo
{
    public class PlayerInformation
    {
        public PlayerIndex playerIndex;
        public Color color;
        public int lives, gold;
        

    }
}
