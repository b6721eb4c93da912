using System.Collections.Generic;
using System.Drawing;

namespace Rect
{
    public class RectZoom
    {
        /// <summary>
        /// Returns a new list with each box's X, Y, Width and Height times rate.
        /// </summary>
        public static List<Rectangle> rectZoom(List<Rectangle> rectList, float rate)
        {
            List<Rectangle> list = new List<Rectangle>();
            for (int i = 0; i < rectList.Count; i++)
            {
                Rectangle rect = rectList[i];
                list.Add(new Rectangle((int)(rect.X * rate), (int)(rect.Y * rate), (int)(rect.Width * rate), (int)(rect.Height * rate)));
            }
            return list;
        }
    }
}
