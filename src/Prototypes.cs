/*
 * Vector helpers: rounding to integer coordinates, offsetting a vector per axis, and a random unit
 * direction whose signs are limited by a list of numbers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prototypes
{
    public static class Vectors
    {
        static readonly System.Random random = new System.Random();

        public static Vector3Int Round(Vector3 vec)
        {
            // AwayFromZero sends halves outward: 2.5 becomes 3 and -2.5 becomes -3, where the
            // default would give 2 and -2.
            var x = Math.Round(vec.x,MidpointRounding.AwayFromZero);
            var y = Math.Round(vec.y,MidpointRounding.AwayFromZero);
            var z = Math.Round(vec.z,MidpointRounding.AwayFromZero);
            return new Vector3Int((int)x,(int)y,(int)z);
        }

        public static Vector3 Slide(this Vector3 vec,float x=0,float y=0,float z=0)
        {
            return new Vector3(vec.x+x,vec.y+y,vec.z+z);
        }

        /// <summary>
        /// Entries 1 or 4 allow positive x, 2 or 3 negative x, 1 or 2 positive y, and 3 or 4
        /// negative y. For example, {1} gives a direction with x and y both zero or above, and an
        /// empty list gives both zero or below.
        /// </summary>
        public static Vector2 GetRandomNormalizedVector2(List<int> shogens)
        {
            var x = (float)random.NextDouble()*2-1;
            var y = (float)random.NextDouble()*2-1;
            if(!shogens.Contains(2) && !shogens.Contains(3))
            {
                x = Math.Abs(x);
            }
            if(!shogens.Contains(1) && !shogens.Contains(4))
            {
                x = - Math.Abs(x);
            }
            if(!shogens.Contains(3) && !shogens.Contains(4))
            {
                y = Math.Abs(y);
            }
            if(!shogens.Contains(1) && !shogens.Contains(2))
            {
                y = - Math.Abs(y);
            }
            return new Vector2(x,y).normalized;
        }
    }    
}
