using System;
using System.IO;

namespace DllGetPara
{
    /// <summary>
    /// Where the LSD program lies. lsdExecDir ends with a separator; by default it is lsd/ in the
    /// running program's base folder. A caller may set both.
    /// </summary>
    public class Para
    {
        public static string lsdExecDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "lsd") + Path.DirectorySeparatorChar;
        public static string lsdExecFileName = "lsd";
    }
}
