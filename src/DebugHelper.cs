using System.Collections.Generic;
using System.Drawing;
using DllBasicStruct;
using DllImageUtil;

namespace DllDebugHelper
{
    /// <summary>
    /// Debug images: the boxes drawn in red over an image, saved as saveName. The calls that take
    /// a flag do nothing when it is false.
    /// </summary>
    public class DebugHelper
    {
        public static void drawLineList(List<Line> lineList, Bitmap bitmap, string saveName, bool flag)
        {
            if (flag)
            {
                List<Rectangle> rectList = new List<Rectangle>();
                for (int i = 0; i < lineList.Count; i++)
                {
                    rectList.Add(lineList[i].rect);
                }
                drawRectList_alwayse(bitmap, rectList, saveName);
            }
        }

        public static void drawRectList(string imageFile, List<Rectangle> rectList, string saveName, bool flag)
        {
            if (flag)
            {
                using (Image image = ImageUtil.FromFile(imageFile))
                {
                    drawRectList_alwayse((Bitmap)image, rectList, saveName);
                }
            }
        }

        /// <summary>
        /// Draws on a 32-bit copy of the bitmap, since an indexed image (a grey or black and white
        /// scan) can't be drawn on, and saves the copy.
        /// </summary>
        public static void drawRectList_alwayse(Bitmap bitmap, List<Rectangle> rectList, string saveName)
        {
            using (Bitmap canvas = new Bitmap(bitmap))
            using (Graphics graphics = Graphics.FromImage(canvas))
            {
                for (int i = 0; i < rectList.Count; i++)
                {
                    graphics.DrawRectangle(Pens.Red, rectList[i]);
                }
                canvas.Save(saveName);
            }
        }
    }
}
