using System;
using System.Collections.Generic;
using System.Drawing;

namespace Rect
{
    /// <summary>
    /// Keeps the boxes whose height (or width) lies from min to max, bounds included.
    /// </summary>
    public class RectFilter
    {
        public static List<Rectangle> filterHeight(List<Rectangle> rectList, float min, float max)
        {
            return filterRect(rectList, min, max, rect => rect.Height);
        }

        public static List<Rectangle> filterWidth(List<Rectangle> rectList, float min, float max)
        {
            return filterRect(rectList, min, max, rect => rect.Width);
        }

        /// <summary>
        /// Builds a new list in input order and leaves rectList unchanged; an empty input gives an
        /// empty list. The int measure is compared as a float, so min 2.5 and max 4 keep 3 and 4
        /// only.
        /// </summary>
        private static List<Rectangle> filterRect(List<Rectangle> rectList, float min, float max, Func<Rectangle, int> measure)
        {
            List<Rectangle> list = new List<Rectangle>();
            for (int i = 0; i < rectList.Count; i++)
            {
                int value = measure(rectList[i]);
                if (value >= min && value <= max)
                {
                    list.Add(rectList[i]);
                }
            }
            return list;
        }
    }
}
