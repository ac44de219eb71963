/*
 * An object placed at a fixed x,y given at construction, with straight-line and Manhattan distance
 * helpers, a draw-order key, and a collision cylinder and softness factor stored for other code to
 * read. The draw-order key is y until an explicit z-index is assigned.
 */
using System;
using simulador;
using simuladordev;

namespace simulador
{
    public class StaticGameObject : GameObject
    {
        public StaticGameObject(float _x, float _y)
        {
            x = _x;
            y = _y;
        }

        /// <summary>
        /// Falls back to y. Once Zindex has been set, use_zindex stays true, so the key no longer
        /// follows y.
        /// </summary>
        public float ZIndex
        {
            get
            {
                if (use_zindex)
                    return zindex;
                else
                    return y;
            }
        }
               

        /// <summary>
        /// Has no effect for this object.
        /// </summary>
        public void updateStatus(long turno)
        {
        }

        public virtual float X
        {
            get
            {
                return x;
            }
        }

        public virtual float Y
        {
            get
            {
                return y;
            }
        }

        /// <summary>
        /// Uses this object's raw fields but the other object's virtual X and Y, so a subclass
        /// override of X or Y changes the result when that object is the argument. Example: (0,0)
        /// to (3,4) gives 5, and getManhatanDistance gives 7.
        /// </summary>
        public virtual double getDistance(StaticGameObject obj)
        {
            return Math.Sqrt(Math.Pow(x - obj.X, 2) + Math.Pow(y - obj.Y, 2));
        }

        public virtual float getManhatanDistance(StaticGameObject obj)
        {
            return (Math.Abs(x - obj.X) + (Math.Abs(y - obj.Y)));
            
        }

        public virtual float getDistance(float x2, float y2)
        {
            return (float)Math.Sqrt(Math.Pow(x - x2, 2) + Math.Pow(y - y2, 2));
        }

        /// <summary>
        /// Setting this is the only way to switch ZIndex off y.
        /// </summary>
        public virtual float Zindex { set { use_zindex = true; zindex = value; } }
        public virtual float Softness { get { return softness_factor; } set { softness_factor = value; } }
        public virtual Cillinder Cillinder { get { return bounds; } set { bounds = value; } }
        internal float x, y;
        internal bool use_zindex = false;
        internal float zindex;
        /// <summary>
        /// Default softness is 0.80 until Softness is set.
        /// </summary>
        internal float softness_factor = 0.80f;
        internal Cillinder bounds;
        public int sound_bota=0;
    }
}
