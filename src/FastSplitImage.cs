using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using DllImageUtil;

namespace DllFastSplitImage
{
    public class FastSplitImage
    {
        /// <summary>
        /// Cuts the image into four quarter images in the temp folder and returns their full paths.
        /// Index i is column i/2 and row i%2: top-left, bottom-left, top-right, bottom-right. The
        /// right and bottom parts take the odd pixel.
        /// </summary>
        public static List<string> splitImgToFour(string fileName)
        {
            List<string> list = new List<string>();
            using (Bitmap bitmap = (Bitmap)ImageUtil.FromFile(fileName))
            {
                int halfWidth = bitmap.Width / 2;
                int halfHeight = bitmap.Height / 2;
                for (int i = 0; i < 4; i++)
                {
                    int column = i / 2;
                    int row = i % 2;
                    Rectangle part = new Rectangle(column * halfWidth, row * halfHeight,
                        column == 0 ? halfWidth : bitmap.Width - halfWidth, row == 0 ? halfHeight : bitmap.Height - halfHeight);
                    using (Bitmap piece = bitmap.Clone(part, bitmap.PixelFormat))
                    {
                        string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".png");
                        piece.Save(path, ImageFormat.Png);
                        list.Add(path);
                    }
                }
            }
            return list;
        }
    }
}
