using System;
using System.IO;

namespace DalroLio.Core.Environment
{
    /// <summary>
    /// Console logging and file access helpers.
    /// </summary>
    public static class Platforms
    {
        // Setting this to false disables logging
        private static readonly bool _enableLog = true;

        // Logging code
        public static void Log(object message)
        {
            if (_enableLog)
            {
                // Every line gets the "DalroLio: " prefix, and a null message prints just the
                // prefix.
                System.Console.WriteLine("DalroLio: " + message);
            }
        }

        public static byte[] GetDataFromFile(string fullFileName)
        {
            // Reads the whole file into memory, and a missing file throws FileNotFoundException.
            return System.IO.File.ReadAllBytes(fullFileName);
        }

        public static FileInfo GetFileInfoFromFile(string fullFileName)
        {
            // Does not touch the disk, so a missing file still returns an object whose Exists is
            // false.
            return new System.IO.FileInfo(fullFileName);
        }
    }
}
