/*
 * Plain mutable state for a 2D agent: position, velocity, orientation, rotation and an alive flag.
 */
using Microsoft.Xna.Framework;


namespace Solrizo
{
    class Steering
    {
        public Vector2 position = new Vector2(0, 0);
        public Vector2 velocity = new Vector2(0, 0);
        public double orientation = 0;
        public float rotation = 0;
        public bool alive = true;
    }
}
