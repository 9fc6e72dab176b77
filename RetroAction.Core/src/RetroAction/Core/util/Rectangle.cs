/*
 * Axis-aligned integer rectangle with an overlap test.
 */
using System;

namespace RetroAction.Core.util
{
    internal class Rectangle
    {

        public Int32 x, y;
        public Int32 w, h;

        public Rectangle(Int32 x, Int32 y, Int32 w, Int32 h)
        {
            this.x = x;
            this.y = y;
            this.w = w;
            this.h = h;
        }

        /// <summary>
        /// Uses strict comparisons, so rectangles that only share an edge do not intersect.
        /// </summary>
        public Boolean IntersectsWith(Rectangle rect)
        {
            return (x < (rect.x + rect.w))
                    && ((x + w) > rect.x)
                    && (y < (rect.y + rect.h))
                    && ((y + h) > rect.y);
        }
    }
}
