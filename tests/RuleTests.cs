using System;
using System.Collections.Generic;
using System.Drawing;
using DllBasicStruct;
using DllFastSplitImage;
using DllGridAnalysis;
using DllImageUtil;
using Xunit;

public class RuleTests
{
    [Fact]
    public void combineLineMergesAsTheSlowOneDoesUpToTheTolerance()
    {
        // A fixed seed gives the same 3000 boxes on every run.
        Random random = new Random(7);
        List<Rectangle> rects = new List<Rectangle>();
        for (int i = 0; i < 3000; i++)
        {
            rects.Add(new Rectangle(random.Next(4000), random.Next(4000), random.Next(1, 30), random.Next(1, 30)));
        }
        List<string> slow = GridAnalysis.combineLine_slow(rects, 10).ConvertAll(r => r.ToString());
        List<string> grid = GridAnalysis.combineLine(4000, 4000, rects, 10).ConvertAll(r => r.ToString());
        // Sorted as strings, since the two methods need not return boxes in the same order.
        slow.Sort();
        grid.Sort();
        // Some merging but not all, so the equality below compares real work.
        Assert.InRange(slow.Count, 100, 2900);
        Assert.Equal(slow, grid);

        Rectangle a = new Rectangle(0, 0, 10, 1);
        // a ends at x 10, so a start at 15 leaves a gap of 5, equal to the tolerance, and they
        // merge into 0 to 25. At 16 the gap is 6 and they stay apart, as does a box 6 rows below.
        Assert.Equal(new[] { new Rectangle(0, 0, 25, 1) }, GridAnalysis.combineLine_slow(new List<Rectangle> { a, new Rectangle(15, 0, 10, 1) }, 5));
        Assert.Equal(2, GridAnalysis.combineLine_slow(new List<Rectangle> { a, new Rectangle(16, 0, 10, 1) }, 5).Count);
        Assert.Equal(2, GridAnalysis.combineLine_slow(new List<Rectangle> { a, new Rectangle(0, 7, 10, 1) }, 5).Count);
    }

    [Fact]
    public void splitImgToFourGivesColumnsThenRowsWithTheOddPixelRightAndBelow()
    {
        string fileName = System.IO.Path.GetTempFileName() + ".png";
        using (Bitmap bitmap = new Bitmap(101, 51))
        {
            bitmap.SetPixel(100, 50, Color.Red);
            bitmap.Save(fileName);
        }
        List<string> parts = FastSplitImage.splitImgToFour(fileName);
        // 101 by 51 halves to 50 and 25. The extra column and row go to the right and bottom
        // parts, with the left column listed first.
        Size[] sizes = { new Size(50, 25), new Size(50, 26), new Size(51, 25), new Size(51, 26) };
        for (int i = 0; i < 4; i++)
        {
            Assert.Equal(sizes[i], ImageUtil.getImgSize(parts[i]).Size);
        }
        using (Bitmap last = (Bitmap)ImageUtil.FromFile(parts[3]))
        {
            // The corner pixel (100, 50) lands at (50, 25) once the 50 and 25 offsets are taken
            // off.
            Assert.Equal(Color.Red.ToArgb(), last.GetPixel(50, 25).ToArgb());
        }
    }

    [Fact]
    public void lineFiltersTellSteepFromFlatFromSlanted()
    {
        Line steep = new Line(new Rectangle(10, 0, 2, 100));
        Line flat = new Line(new Rectangle(0, 10, 100, 2));
        Line slanted = new Line(new Rectangle(0, 0, 50, 50));
        List<Line> lines = new List<Line> { steep, flat, slanted };
        Assert.Equal(new[] { steep }, LineUtil.filterLineBySlopeRate(lines, -10000000000f, -7));
        Assert.Empty(LineUtil.filterLineBySlopeRate(lines, 7, 100000000000f));
        Assert.Equal(new[] { flat }, LineUtil.filterLineByDownSlopeRate(lines, -0.10f, 0.10f));
        // Middle x is 11 for steep and 25 for slanted, both on the inclusive bounds, against 50
        // for flat.
        Assert.Equal(new[] { steep, slanted }, LineUtil.filterLineByMiddleX(lines, 11, 25));
        // Slanted's diagonal, about 70.7, falls just below the floor of 71.
        Assert.Equal(new[] { steep, flat }, LineUtil.filterLineByLength(lines, 71, 1000000));
    }
}
