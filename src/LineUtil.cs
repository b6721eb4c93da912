using System;
using System.Collections.Generic;

namespace DllBasicStruct
{
    /// <summary>
    /// Filters on lines. Each returns a new list of the lines whose measure lies from min to max,
    /// bounds included.
    /// </summary>
    public class LineUtil
    {
        /// <summary>
        /// The slope along the box from its top-left to its bottom-right corner, with y growing
        /// upward: -height/width.
        /// </summary>
        public static List<Line> filterLineBySlopeRate(List<Line> lineList, float min, float max)
        {
            return filterLine(lineList, min, max, line => -1.0f * line.height / line.width);
        }

        /// <summary>
        /// The same slope with y growing downward: height/width.
        /// </summary>
        public static List<Line> filterLineByDownSlopeRate(List<Line> lineList, float min, float max)
        {
            return filterLine(lineList, min, max, line => 1.0f * line.height / line.width);
        }

        public static List<Line> filterLineByMiddleX(List<Line> lineList, float left, float right)
        {
            return filterLine(lineList, left, right, line => line.x + line.width / 2.0f);
        }

        /// <summary>
        /// The length of a line is the diagonal of its box.
        /// </summary>
        public static List<Line> filterLineByLength(List<Line> lineList, float min, float max)
        {
            return filterLine(lineList, min, max, line => (float)Math.Sqrt(1.0 * line.width * line.width + 1.0 * line.height * line.height));
        }

        private static List<Line> filterLine(List<Line> lineList, float min, float max, Func<Line, float> measure)
        {
            List<Line> list = new List<Line>();
            for (int i = 0; i < lineList.Count; i++)
            {
                float value = measure(lineList[i]);
                if (value >= min && value <= max)
                {
                    list.Add(lineList[i]);
                }
            }
            return list;
        }
    }
}
