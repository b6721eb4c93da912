using System.Drawing;

namespace DllBasicStruct
{
    /// <summary>
    /// A line segment held as its bounding box.
    /// </summary>
    public class Line
    {
        public int x;
        public int y;
        public int width;
        public int height;
        public Rectangle rect;

        public Line(Rectangle rect)
        {
            this.rect = rect;
            x = rect.X;
            y = rect.Y;
            width = rect.Width;
            height = rect.Height;
        }
    }
}
