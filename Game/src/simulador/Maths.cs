/*
 * Static 2D geometry and random helpers for the simulation, working on loose float coordinates or
 * the nested mutable Point. Distances are Euclidean, angles come from Atan2 in radians, and the
 * random helpers all draw from the shared RandomNumber.Random generator.
 */
using System;

namespace simulador {
    public class Maths {

        public class Point {
            public float x, y;

            public Point(float _x, float _y) {
                x = _x;
                y = _y;
            }

            public Point() {
                x = 0;
                y = 0;
            }
        }

        /// <summary>
        /// Scales the unit vector from p1 to p2 by the distance, with no clamping, so it can land
        /// past p2 or behind p1: (0,0)-&gt;(3,4) with distance 10 gives (6,8). Identical points
        /// return p1 to avoid dividing by zero.
        /// </summary>
        public static Point getPointInLine(float x1, float y1, float x2, float y2, float dist_from_p1) {
            float module = Maths.module(x1, y1, x2, y2);

            if (module == 0)
                return new Point(x1, y1);

            return new Point(x1 + (x2 - x1) * dist_from_p1 / module,
                    y1 + (y2 - y1) * dist_from_p1 / module);
        }
        public static float module(float incx, float incy) {
            return (float)Math.Sqrt(Math.Pow(incx, 2) + Math.Pow(incy, 2));
        }
        public static float module(float x1, float y1, float x2, float y2) {
            return module((x2 - x1), (y2 - y1));
        }
        public static float angle(float incx, float incy) {
            return (float)Math.Atan2(incy, incx);
        }
        public static float angle(float x1, float y1, float x2, float y2) {
            return angle(x2 - x1, y2 - y1);
        }
        /// <summary>
        /// Inclusive range test that works whichever bound is given first.
        /// </summary>
        public static bool between(float x, float x1, float x2) {
            if (x2 >= x1)
                return (x >= x1 && x <= x2);
            else
                return (x >= x2 && x <= x1);
        }
        public static int abs(int v) {
            if (v < 0)
                return -v;
            return v;
        }
        /// <summary>
        /// Mutates and returns current, stepping it v units toward dest. For example, (0,0) toward
        /// (3,4) with v=2 gives (1.2,1.6). If the step would overshoot, it returns the dest
        /// instance itself. It returns null when current already equals dest, so callers must check
        /// for null.
        /// </summary>
        public static Point getNextPoint(Point current, Point dest, float v) {
            float incx = dest.x - current.x;
            float incy = dest.y - current.y;
            float md = (float)Math.Sqrt(Math.Pow(incx, 2) + Math.Pow(incy, 2));
            if (md > 0) {
                if (v > md)
                    return dest;
                incx /= md;
                incy /= md;
                current.x = current.x + incx * v;
                current.y = current.y + incy * v;
                return current;
            }
            return null;
        }
        public static float NormalRandom(float mu, float sigma) {
            // standard version
            System.Random rand = RandomNumber.Random;
            // 1 - NextDouble lies in (0,1], so the log below stays finite.
            float u1 = (float)(1.0 - rand.NextDouble());
            float u2 = (float)rand.NextDouble();
            // Box-Muller transform: turns two uniform draws into one standard normal sample.
            float randStdNormal = (float)(Math.Sqrt(-2.0 * NormalLN(u1)) * Math.Sin(2.0 * Math.PI * u2)); //random normal(0,1)
            float randNormal = mu + sigma * randStdNormal;  //random normal(mean,stdDev^2)
            return randNormal;
        }

        public static float NormalLN(float x) {
            // standard version
            return (float)(Math.Log(x) / Math.Log(Math.Exp(1)));
        }
            
        public static float random() {
            System.Random rand = RandomNumber.Random;
            return (float)rand.NextDouble();
        }

    }
}
