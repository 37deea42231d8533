using System.IO;

namespace MelviVik.Utilities
{
    public static class StringUtils
    {
        /// <summary> Removes the characters a file name may not hold, keeping the subfolder separators. </summary>
        public static string PrepareFileName(string fileName)
        {
            foreach (var c in Path.GetInvalidFileNameChars())
                if (c != '\\' && c != '/')
                    fileName = fileName.Replace(c.ToString(), string.Empty);
            return fileName;
        }
    }
}
