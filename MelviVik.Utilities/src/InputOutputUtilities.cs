/*
 * Pass-throughs to System.IO that test, create and delete the data folders and files.
 */
using System.IO;

namespace MelviVik.Utilities
{
    /// <summary> File system calls of the data folders. </summary>
    public static class InputOutputUtilities
    {
        public static bool DirectoryExists(string path)
        {
            return Directory.Exists(path);
        }

        public static void CreateDirectory(string path)
        {
            // Creates any missing parent folders and does nothing when the folder already exists.
            Directory.CreateDirectory(path);
        }

        public static void DeleteFile(string path)
        {
            File.Delete(path);
        }
    }
}
