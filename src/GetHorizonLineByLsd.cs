/*
 * Finds line segments in an image by running an external line segment detector on a resized PGM
 * copy, reading the endpoints it writes to a text file and merging nearby segments, and uses those
 * segments to classify an image in isSingle. getLineList_smallImg does the detector call and
 * merging, and getLineList, getLineList_nofilterLine and getLineList_splitImg wrap it over the
 * whole image or four pieces. The wrappers shift coordinates, may drop short segments, and merge
 * again with tolerance 50. Each detector call changes the process-wide current directory, and
 * several steps write debug images.
 */
using System;
using System.Collections.Generic;
using DllFastSplitImage ;
using System.Drawing;
using DllImageUtil;
using DllBasicStruct;
using System.Diagnostics;
using DllDebugHelper;
using DllGridAnalysis;
using Rect;
using DllGetPara;
using DllFile;


 
 

namespace DllGetHorizonLineByLsd
{
    public class GetHorizonLineByLsd
    {

        /// <summary>
        /// Returns true at once for images taller than wide, false for wide images with no
        /// near-flat segment, and otherwise false when any steep or flat segment that is long
        /// enough lies in the central half. If none does, the aspect ratio decides.
        /// </summary>
        public static bool  isSingle(string fileName)
        { 

            Rectangle imgSize = ImageUtil.getImgSize(fileName) ;
            // The 0.1 added to the height avoids dividing by zero; e.g. 600 by 800 gives 600/800.1
            // ≈ 0.75, below 1, so true.
            float rate = (1.0f *  imgSize.Width) /(imgSize.Height+0.1f);
            if( rate <1.0f)
            {
                return true;
            }

            

            // Larger images are replaced by a copy resized with limit 512, and imgSize is reread
            // so every later threshold uses the resized dimensions.
            if (imgSize.Width > 512 ||  imgSize.Height > 512)
            {
                fileName = ImageUtil.changeImageSizeAndGetRate(fileName, out rate, 512);
                imgSize = ImageUtil.getImgSize(fileName);
            }


            List<Line> lineList = getLineList(fileName);
                    //get vertical line 
            List < Line > verticalLineList = LineUtil.filterLineBySlopeRate(lineList, -10000000000f, -7);
            List<Line> upVerticalLineList = LineUtil.filterLineBySlopeRate(lineList,  7, 100000000000f);

            List<Line> downHorizonLineList = LineUtil.filterLineByDownSlopeRate(lineList, -0.10f, 0.10f);

            // With no flat segment, an image more than 1.2 times wider than tall is rejected
            // without further checks; e.g. 1000 by 600 gives 1.67, so false.
            if (downHorizonLineList.Count == 0)
            {
                float rate1 = (1.0f * imgSize.Width) / (imgSize.Height + 0.1f);
                if (rate1 > 1.2)
                {
                    return false ; 
                }
            }

            // Steep and flat segments are pooled, so the final test counts either kind.
            verticalLineList.AddRange(upVerticalLineList) ; 
            verticalLineList.AddRange(downHorizonLineList);
            // The central band runs from a quarter to three quarters of the width; width 400 gives
            // midX 200, left1 100, left2 300.
            int midX = imgSize.Width / 2;
            int left1 = midX - imgSize.Width / 4;
            int left2 = midX + imgSize.Width / 4;
        

            verticalLineList = LineUtil.filterLineByMiddleX(verticalLineList, left1, left2);

            // Keeps segments at least a fifth of the height long; height 500 needs length 100.
            verticalLineList = LineUtil.filterLineByLength(verticalLineList, imgSize.Height / 5f, 1000000);
            Bitmap keyLine = new Bitmap(imgSize.Width, imgSize.Height);
            DebugHelper.drawLineList(verticalLineList, keyLine, "KeyLineList.jpg", true);

            Bitmap backLine = new Bitmap(imgSize.Width, imgSize.Height);
            DebugHelper.drawLineList(lineList, backLine, "allLineList.jpg", true);
            keyLine.Dispose();
            backLine.Dispose();
            
            // Any remaining segment gives false; otherwise a ratio above 1.2 gives false, so 1100
            // by 1000 (≈1.1) gives true.
            if (verticalLineList.Count > 0)
            {
                return false;
            }
            else
            {
                float rate1 = (1.0f * imgSize.Width) / (imgSize.Height+0.1f);
                if (rate1 > 1.2)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
           
        
        }




        /// <summary>
        /// Turns each line's origin plus signed width and height into a rectangle with ordered
        /// corners, counting both ends; e.g. x 10, width -5 gives x2 5, swapped to 5..10, rectangle
        /// width 6. Null or empty input yields an empty list.
        /// </summary>
        private static List<Rectangle> lineListToRectangleList(List<Line> lineList)
        {
            List<Rectangle> list = new List<Rectangle>();
            if (lineList == null || lineList.Count == 0)
            {
                return list;
            }
            for (int i = 0; i < lineList.Count; i++)
            {
                Line line = lineList[i];
                int x = line.x;
                int y = line.y;
                int x2 = line.x + line.width;
                int y2 = line.y + line.height;

                if (x > x2)
                {
                    int x1 = x;
                    x = x2;
                    x2 = x1;
                }
                if (y > y2)
                {
                    int y1 = y;
                    y = y2;
                    y2 = y1 ;
                }
                 
                Rectangle rect = new Rectangle(x, y, x2 - x + 1, y2 - y + 1);
                list.Add(rect);
            }
            return list;
        }


        /// <summary>
        /// Builds new Line objects from shifted rectangles, leaving the input list as it was; null
        /// input returns null.
        /// </summary>
        private static List<Line> addOffset(List<Line> lineList, int offsetX ,int offsetY )
        {
            if (lineList == null)
            {
                return null;
            }
            List<Line> list = new List<Line>();
            for (int i = 0; i < lineList.Count; i++)
            {
                Rectangle rect = lineList[i].rect;
                Rectangle rect2 = new Rectangle(rect.X + offsetX, rect.Y + offsetY, rect.Width, rect.Height);

                Line line = new Line(rect2);
                list.Add(line);
            }

            return list ;

        }

        /// <summary>
        /// Splits the image into four pieces and maps index i to column i/2 and row i%2, so the
        /// pieces are expected in the order top-left, bottom-left, top-right, bottom-right. E.g. i
        /// 2 on 800 by 600 gives offset (400, 0).
        /// </summary>
        public static List<Line> getLineList_splitImg(string fileName,float zoomRate=1.0f)
        {
            Rectangle imgSize = ImageUtil.getImgSize(fileName);
            List < string > list = FastSplitImage.splitImgToFour(fileName);

            List<Line> lineList1 = new List<Line>();
            

            for (int i = 0; i < list.Count; i++)
            {
                int j = i / 2;
                int k = i % 2;
                int offsetX = j * imgSize.Width / 2;
                int offsetY = k * imgSize.Height / 2;

                List<Line> lineList = getLineList_smallImg(list[i],zoomRate);
                lineList = addOffset(lineList, offsetX, offsetY);
                lineList1.AddRange(lineList);
               
            }
            // Removes segments that are short in both directions before the cross-piece merge.
            lineList1 = filterLineList(lineList1, imgSize.Width / 4, imgSize.Height / 4);
            List<Rectangle> rectList = lineListToRectangleList(lineList1);
            DebugHelper.drawRectList(fileName, rectList, "a.jpg", false);
            rectList = GridAnalysis.combineLine_slow(rectList,50);
            DebugHelper.drawRectList(fileName, rectList, "a.jpg", false);
            lineList1 = rectListToLineList(rectList);
            return lineList1;

        }

        /// <summary>
        /// Same path as getLineList but without the length filter, so short segments also reach the
        /// merge with tolerance 50.
        /// </summary>
        public static List<Line> getLineList_nofilterLine(string fileName, float zoomRate = 1.0f)
        {
            Rectangle imgSize = ImageUtil.getImgSize(fileName);
            List<string> list = new List<string>();
            list.Add(fileName);

            List<Line> lineList1 = new List<Line>();
            for (int i = 0; i < list.Count; i++)
            {
                int j = i / 1;
                int k = i % 1;
                int offsetX = j * imgSize.Width / 1;
                int offsetY = k * imgSize.Height / 1;

                List<Line> lineList = getLineList_smallImg(list[i],zoomRate);
                lineList = addOffset(lineList, offsetX, offsetY);
                lineList1.AddRange(lineList);

            }
            List<Rectangle> rectList = lineListToRectangleList(lineList1);
            DebugHelper.drawRectList(fileName, rectList, "a.jpg", false);
            rectList = GridAnalysis.combineLine_slow(rectList, 50);
            DebugHelper.drawRectList(fileName, rectList, "a.jpg", false);
            lineList1 = rectListToLineList(rectList);
            return lineList1;

        }


        /// <summary>
        /// The loop runs once with j and k both 0, so the offsets are zero. Segments are filtered
        /// to over a quarter of the width or height, merged with tolerance 50, and drawn before and
        /// after merging.
        /// </summary>
        public static List<Line> getLineList(string fileName, float zoomRate = 1.0f)
        {
            Rectangle imgSize = ImageUtil.getImgSize(fileName);
            List<string> list = new List<string>();
            list.Add(fileName);

            List<Line> lineList1 = new List<Line>();
            for (int i = 0; i < list.Count; i++)
            {
                int j = i / 1;
                int k = i % 1;
                int offsetX = j * imgSize.Width / 1;
                int offsetY = k * imgSize.Height / 1;

                List<Line> lineList = getLineList_smallImg(list[i],zoomRate);
                lineList = addOffset(lineList, offsetX, offsetY);
                lineList1.AddRange(lineList);

            }
            lineList1 = filterLineList(lineList1, imgSize.Width / 4, imgSize.Height / 4);
            List<Rectangle> rectList = lineListToRectangleList(lineList1);
            DebugHelper.drawRectList(fileName, rectList, "a.jpg", false);
            rectList = GridAnalysis.combineLine_slow(rectList, 50);
            DebugHelper.drawRectList(fileName, rectList, "a.jpg", false);
            lineList1 = rectListToLineList(rectList);
            return lineList1;

        }



        /// <summary>
        /// A segment stays if its width or its height strictly exceeds the limit; on 800 by 600 the
        /// limits are 200 and 150, and a segment exactly 200 wide and 10 high is dropped.
        /// </summary>
        private static List<Line> filterLineList(List<Line> lineList, int width, int height)
        {
            List<Line> list = new List<Line>();
            for (int i = 0; i < lineList.Count; i++)
            {
                Line line = lineList[i];
                if (line.width > width || line.height > height)
                {
                    list.Add(line);
                }
            }
            return list;
        }
    




        /// <summary>
        /// Resizes by zoomRate, writes a PGM copy, runs the detector named in Para with quoted
        /// input and output paths, parses the output, scales the rectangles back by 1/zoomRate and
        /// merges them in several passes.
        /// </summary>
        public static List<Line> getLineList_smallImg(string fileName, float zoomRate = 1.0f)
        {
           
            // The full path is taken before fileName is reassigned, so the original image is
            // reopened later for sizes and debug drawing.
            string path = System.IO.Path.GetFullPath(fileName);
            fileName = ImageUtil.changeImageSize(fileName,zoomRate) ;
            Bitmap image = (Bitmap)ImageUtil.FromFile(fileName);
            fileName = ImageUtil.transToPgm(fileName);
            String exeDir = Para.lsdExecDir;
            // This sets the current directory for the whole process, which changes how relative
            // paths resolve elsewhere.
            Environment.CurrentDirectory = exeDir;
            Process process = new System.Diagnostics.Process();
            process.StartInfo.UseShellExecute = true;
            process.StartInfo.FileName = exeDir + Para.lsdExecFileName;
            process.StartInfo.WorkingDirectory = exeDir;
            // A new Guid gives each call its own output file, so calls don't read each other's
            // results.
            String outputPath = exeDir + "output/" + Guid.NewGuid() + ".txt";
            process.StartInfo.Arguments = "\"" + fileName + "\" \"" + outputPath + "\"";
            process.StartInfo.CreateNoWindow = true;
            process.StartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
            Console.WriteLine("call lsd para:" + process.StartInfo.FileName + " " + process.StartInfo.Arguments);
            Console.WriteLine("begin call lsd........");
            process.Start();
            // Waits for the detector to exit, so that its output is whole, then polls for the
            // output file at most 100 times, 100 ms apart.
            process.WaitForExit();
            process.Dispose();
            int pollCount = 0;
            while (!DllFile.DllFile.checkFileExists(outputPath) && pollCount < 100)
            {
                pollCount++;
                try
                {
                    System.Threading.Thread.Sleep(100);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message + ex.StackTrace);
                }
            }
            Console.WriteLine("finish call lsd........");
            List<string> list = DllFile.DllFile.loadFileInfo(outputPath);
            List<Rectangle> list1 = new List<Rectangle>();
            for (int i = 0; i < list.Count; i++)
            {
                // Fields are split on single spaces and only the first four are read, as x1 y1 x2
                // y2. E.g. "10.7 20.2 5.3 40.9" truncates to 10, 20, 5, 40, which swap to the
                // rectangle (5, 20, 6, 21).
                string[] array = list[i].Split(' ');
                int x1 = (int)(Convert.ToSingle(array[0], System.Globalization.CultureInfo.InvariantCulture));
                int y1 = (int)(Convert.ToSingle(array[1], System.Globalization.CultureInfo.InvariantCulture));
                int x2 = (int)(Convert.ToSingle(array[2], System.Globalization.CultureInfo.InvariantCulture));
                int y2 = (int)(Convert.ToSingle(array[3], System.Globalization.CultureInfo.InvariantCulture));
                if (x1 > x2)
                {
                    int temp = x1;
                    x1 = x2;
                    x2 = temp;
                }
                if (y1 > y2)
                {
                    int temp = y1;
                    y1 = y2;
                    y2 = temp;
                }
                Rectangle item = new Rectangle(x1, y1, x2 - x1 + 1, y2 - y1 + 1);
                list1.Add(item);
            }
            // Maps coordinates back to the unscaled image; zoomRate 0.5 scales them by 2.
            list1 = RectZoom.rectZoom(list1, 1.0f/zoomRate);
            Bitmap bitmap1 = (Bitmap) ImageUtil.FromFile(path); 
            Bitmap bitmap = (Bitmap) bitmap1.Clone();
            Bitmap bitmap2 = (Bitmap)bitmap1.Clone();
            DateTime now = System.DateTime.Now;
            int tolerance = 10;
            // Runs merge passes at tolerances 10, 20, 30, 40 and 50, each on the previous result.
            // Over 2000 rectangles it uses combineLine with the image size, otherwise
            // combineLine_slow. A pass that throws keeps the previous list and the loop goes on.
            while (tolerance <= 50)
            {
                try
                {
                    if (list1.Count > 2000)
                    {
                        list1 = GridAnalysis.combineLine(bitmap1.Width, bitmap1.Height, list1, tolerance);
                    }
                    else
                    {
                        list1 = GridAnalysis.combineLine_slow(list1, tolerance);
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message + ex.StackTrace);
                }
                tolerance += 10;
            }
            DateTime now2 = System.DateTime.Now;
            TimeSpan timeSpan = now2.Subtract(now);
            Console.WriteLine(timeSpan.TotalSeconds);
            // Rectangles at least a third of the height tall or a third of the width wide are
            // collected only for the debug image.
            List<Rectangle> listRect1 = RectFilter.filterHeight(list1, (float)(bitmap.Height / 3),10000);
            List<Rectangle> listRect2 = RectFilter.filterWidth(list1, (float)(bitmap.Width / 3),10000);


            listRect1.AddRange(listRect2);
            DebugHelper.drawRectList_alwayse(bitmap, listRect1, "d:\\temp\\lsdRect.jpg");
            DebugHelper.drawRectList_alwayse(bitmap2, list1, "d:\\temp\\lsdRect.jpg");
            // Returns every merged rectangle as a line, not only the long ones.
            List<Line> list2 = rectListToLineList(list1);
            image.Dispose();
            bitmap1.Dispose();
            bitmap.Dispose();
            bitmap2.Dispose();
            return list2;
        }



        /// <summary>
        /// Creates one Line per rectangle through the Line(Rectangle) constructor, keeping the
        /// order.
        /// </summary>
        private static List<Line> rectListToLineList(List<Rectangle> rectList)
        {
            List<Line> list = new List<Line>();
            for (int i = 0; i < rectList.Count; i++)
            {
                Line item = new Line(rectList[i]);
                list.Add(item);
            }
            return list;
        }
    }
}
