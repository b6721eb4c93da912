using System.Collections.Generic;
using System.IO;

namespace DllFile
{
    public class DllFile
    {
        public static bool checkFileExists(string path)
        {
            return File.Exists(path);
        }

        /// <summary>
        /// The file's lines as a list.
        /// </summary>
        public static List<string> loadFileInfo(string path)
        {
            return new List<string>(File.ReadAllLines(path));
        }
    }
}
