using System;
using System.Collections.Generic;
using System.IO;
using DllBasicStruct;
using DllGetHorizonLineByLsd;

public class Program
{
    /// <summary>
    /// Runs every call on each image named on the command line. With no arguments, nothing is
    /// printed.
    /// </summary>
    public static void Main(string[] args)
    {
        for (int i = 0; i < args.Length; i++)
        {
            // Full paths, since getLineList_smallImg changes the current folder.
            string fileName = Path.GetFullPath(args[i]);
            Console.WriteLine(fileName + " isSingle: " + GetHorizonLineByLsd.isSingle(fileName));
            print("getLineList", GetHorizonLineByLsd.getLineList(fileName));
            print("getLineList_nofilterLine", GetHorizonLineByLsd.getLineList_nofilterLine(fileName));
            print("getLineList_splitImg", GetHorizonLineByLsd.getLineList_splitImg(fileName));
            print("getLineList_smallImg", GetHorizonLineByLsd.getLineList_smallImg(fileName));
        }
    }

    /// <summary>
    /// Prints the count first, then one indented box per line, in the order the call returned them.
    /// </summary>
    private static void print(string name, List<Line> lineList)
    {
        Console.WriteLine(name + ": " + lineList.Count + " lines");
        for (int i = 0; i < lineList.Count; i++)
        {
            Console.WriteLine("    " + lineList[i].rect);
        }
    }
}
