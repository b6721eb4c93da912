using System;
using System.Collections.Generic;
using System.Drawing;

namespace DllGridAnalysis
{
    /// <summary>
    /// Merges boxes: any two whose gap is at most tolerance along x and along y (overlapping ones
    /// included) are replaced by their union, again and again until no two merge.
    /// </summary>
    public class GridAnalysis
    {
        private const int GRID = 32;

        /// <summary>
        /// Tests every pair of boxes.
        /// </summary>
        public static List<Rectangle> combineLine_slow(List<Rectangle> rectList, int tolerance)
        {
            List<Rectangle> list = rectList;
            int count = -1;
            while (list.Count != count)
            {
                count = list.Count;
                List<int> all = new List<int>();
                for (int i = 0; i < list.Count; i++)
                {
                    all.Add(i);
                }
                list = mergeGroups(list, new List<int>[] { all }, tolerance);
            }
            return list;
        }

        /// <summary>
        /// The same result as combineLine_slow, for many boxes: a box is tested only against the
        /// boxes that share a cell with it in a GRID x GRID grid laid over the width x height image,
        /// each box standing in every cell that it covers when grown by tolerance.
        /// </summary>
        public static List<Rectangle> combineLine(int width, int height, List<Rectangle> rectList, int tolerance)
        {
            int cellWidth = width / GRID + 1;
            int cellHeight = height / GRID + 1;
            List<Rectangle> list = rectList;
            int count = -1;
            while (list.Count != count)
            {
                count = list.Count;
                List<int>[] cells = new List<int>[GRID * GRID];
                for (int i = 0; i < cells.Length; i++)
                {
                    cells[i] = new List<int>();
                }
                for (int i = 0; i < list.Count; i++)
                {
                    Rectangle rect = list[i];
                    for (int col = cell(rect.X - tolerance, cellWidth); col <= cell(rect.Right + tolerance, cellWidth); col++)
                    {
                        for (int row = cell(rect.Y - tolerance, cellHeight); row <= cell(rect.Bottom + tolerance, cellHeight); row++)
                        {
                            cells[row * GRID + col].Add(i);
                        }
                    }
                }
                list = mergeGroups(list, cells, tolerance);
            }
            return list;
        }

        private static int cell(int value, int cellSize)
        {
            return Math.Min(GRID - 1, Math.Max(0, value / cellSize));
        }

        /// <summary>
        /// One pass: the boxes that are near each other within a group are joined, and each set of
        /// joined boxes becomes its union, in the order of the set's first box.
        /// </summary>
        private static List<Rectangle> mergeGroups(List<Rectangle> list, List<int>[] groups, int tolerance)
        {
            int[] parent = new int[list.Count];
            for (int i = 0; i < parent.Length; i++)
            {
                parent[i] = i;
            }
            for (int g = 0; g < groups.Length; g++)
            {
                List<int> group = groups[g];
                for (int a = 0; a < group.Count; a++)
                {
                    for (int b = a + 1; b < group.Count; b++)
                    {
                        int rootA = find(parent, group[a]);
                        int rootB = find(parent, group[b]);
                        if (rootA != rootB && isNear(list[group[a]], list[group[b]], tolerance))
                        {
                            // The smaller index stays the root, so a set's root is its first box.
                            parent[Math.Max(rootA, rootB)] = Math.Min(rootA, rootB);
                        }
                    }
                }
            }
            Rectangle[] unions = new Rectangle[list.Count];
            for (int i = 0; i < list.Count; i++)
            {
                int root = find(parent, i);
                unions[root] = root == i ? list[i] : Rectangle.Union(unions[root], list[i]);
            }
            List<Rectangle> result = new List<Rectangle>();
            for (int i = 0; i < list.Count; i++)
            {
                if (parent[i] == i)
                {
                    result.Add(unions[i]);
                }
            }
            return result;
        }

        private static int find(int[] parent, int i)
        {
            while (parent[i] != i)
            {
                parent[i] = parent[parent[i]];
                i = parent[i];
            }
            return i;
        }

        private static bool isNear(Rectangle a, Rectangle b, int tolerance)
        {
            return Math.Max(a.X, b.X) - Math.Min(a.Right, b.Right) <= tolerance
                && Math.Max(a.Y, b.Y) - Math.Min(a.Bottom, b.Bottom) <= tolerance;
        }
    }
}
