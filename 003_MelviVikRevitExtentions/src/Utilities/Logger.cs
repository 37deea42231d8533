using System;

namespace MelviVik.Revit.Extentions.Utilities
{
    /// <summary>
    /// Collects the messages of a long command and shows them at its end.
    /// </summary>
    public static class Logger
    {
        public static void Init(bool writeToFile, bool showTime, bool append)
        {
            throw new NotImplementedException("CommandAutomaticalyPlaceSpace: Logger");
        }

        public static void Show(bool onlyWhenNotEmpty)
        {
            throw new NotImplementedException("CommandAutomaticalyPlaceSpace: Logger");
        }

        public static void Dispose()
        {
            throw new NotImplementedException("CommandAutomaticalyPlaceSpace: Logger");
        }
    }
}
