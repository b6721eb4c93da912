using System;
using System.Collections.Generic;
using System.Drawing;
using System.Diagnostics;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using DllBasicStruct;
using DllGetHorizonLineByLsd;
using DllGetPara;
using Xunit;

/// <summary>
/// The five public calls, each through the LSD stand-in that the build copies beside the tests.
/// </summary>
public class LsdTests
{
    /// <summary>
    /// Right edge 350, bottom 102: a flat line far longer than the 30-pixel vertical shortLine
    /// below it.
    /// </summary>
    private static readonly Rectangle longLine = new Rectangle(50, 99, 300, 3);
    private static readonly Rectangle shortLine = new Rectangle(199, 200, 3, 30);

    /// <summary>
    /// Saves a white image with the given boxes filled black, and returns its full path.
    /// </summary>
    private static string draw(int width, int height, params Rectangle[] lines)
    {
        string fileName = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".png");
        using (Bitmap bitmap = new Bitmap(width, height))
        using (Graphics graphics = Graphics.FromImage(bitmap))
        {
            graphics.Clear(Color.White);
            for (int i = 0; i < lines.Length; i++)
            {
                graphics.FillRectangle(Brushes.Black, lines[i]);
            }
            bitmap.Save(fileName, ImageFormat.Png);
        }
        return fileName;
    }

    /// <summary>
    /// Allows up to 4 pixels on each edge, so a found box need not match the drawn one exactly.
    /// </summary>
    private static void assertNear(Rectangle expected, Line line)
    {
        Assert.InRange(line.rect.Left, expected.Left - 4, expected.Left + 4);
        Assert.InRange(line.rect.Top, expected.Top - 4, expected.Top + 4);
        Assert.InRange(line.rect.Right, expected.Right - 4, expected.Right + 4);
        Assert.InRange(line.rect.Bottom, expected.Bottom - 4, expected.Bottom + 4);
    }

    [Fact]
    public void isSingleGoesByShapeAndByALongLineInTheMiddle()
    {
        // 330/300 and 660/600 are both 1.1. Only the 500-pixel line through the middle column (x
        // 328 to 333, around 330) turns the answer to false.
        Assert.True(GetHorizonLineByLsd.isSingle(draw(200, 300)));
        Assert.False(GetHorizonLineByLsd.isSingle(draw(400, 200)));
        Assert.True(GetHorizonLineByLsd.isSingle(draw(330, 300)));
        Assert.False(GetHorizonLineByLsd.isSingle(draw(660, 600, new Rectangle(328, 50, 5, 500))));
    }

    [Fact]
    public void getLineListKeepsTheLongLineOnly()
    {
        List<Line> lineList = GetHorizonLineByLsd.getLineList(draw(400, 300, longLine, shortLine));
        Assert.Single(lineList);
        assertNear(longLine, lineList[0]);
    }

    [Fact]
    public void getLineList_nofilterLineKeepsTheShortLineToo()
    {
        List<Line> lineList = GetHorizonLineByLsd.getLineList_nofilterLine(draw(400, 300, longLine, shortLine));
        Assert.Equal(2, lineList.Count);
        // The long line sits near y 100 and the short one spans 200 to 230, so y above 150 picks
        // the short one whatever the order.
        Line found = lineList[0].y > 150 ? lineList[0] : lineList[1];
        assertNear(shortLine, found);
    }

    [Fact]
    public void getLineList_splitImgPutsAQuarterLineBackInPlace()
    {
        // x 250 to 380 and y 219 to 222 lie wholly in the bottom-right quarter of the 400 by 300
        // image.
        Rectangle line = new Rectangle(250, 219, 130, 3);
        List<Line> lineList = GetHorizonLineByLsd.getLineList_splitImg(draw(400, 300, line));
        Assert.Single(lineList);
        assertNear(line, lineList[0]);
    }

    [Fact]
    public void getLineList_smallImgScalesBoxesBackToTheImage()
    {
        Rectangle line = new Rectangle(100, 148, 200, 4);
        // At 0.5, LSD sees a 200 by 150 image with the line at (50, 74), so the box must come back
        // doubled.
        List<Line> lineList = GetHorizonLineByLsd.getLineList_smallImg(draw(400, 300, line), 0.5f);
        Assert.Single(lineList);
        assertNear(line, lineList[0]);
        // A blank image gives an empty list rather than an error.
        Assert.Empty(GetHorizonLineByLsd.getLineList_smallImg(draw(400, 300), 0.5f));

        // A name relative to the current folder, and LSD's numbers read where the decimal mark is a comma.
        string fileName = draw(400, 300, line);
        Environment.CurrentDirectory = Path.GetDirectoryName(fileName);
        CultureInfo culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            lineList = GetHorizonLineByLsd.getLineList_smallImg(Path.GetFileName(fileName), 0.5f);
        }
        finally
        {
            // Restored even on failure, so other tests keep their own culture.
            CultureInfo.CurrentCulture = culture;
        }
        Assert.Single(lineList);
        assertNear(line, lineList[0]);
    }

    /// <summary>
    /// An LSD that writes its first segment, and the rest a second later: the whole output is read.
    /// </summary>
    [Fact]
    public void getLineList_smallImgWaitsForLsdToFinish()
    {
        string exeDir = Para.lsdExecDir;
        // Ends with a separator because the paths below are joined by plain concatenation.
        string slowDir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString()) + Path.DirectorySeparatorChar;
        Directory.CreateDirectory(slowDir);
        // The wrapper runs the real LSD into "$2.whole" and puts only its first line into the
        // output file. After one second it moves the full output over it.
        File.WriteAllText(slowDir + Para.lsdExecFileName, "#!/bin/sh\n\"" + exeDir + Para.lsdExecFileName
            + "\" \"$1\" \"$2.whole\"\nhead -n 1 \"$2.whole\" > \"$2\"\nsleep 1\nmv \"$2.whole\" \"$2\"\n");
        // The script needs the execute bit to start, which ties this test to a Unix-like system.
        Process.Start("chmod", "+x " + slowDir + Para.lsdExecFileName).WaitForExit();
        Para.lsdExecDir = slowDir;
        try
        {
            Assert.Equal(2, GetHorizonLineByLsd.getLineList_smallImg(draw(400, 300, longLine, shortLine)).Count);
        }
        finally
        {
            // Restored so later tests use the real LSD.
            Para.lsdExecDir = exeDir;
        }
    }
}
