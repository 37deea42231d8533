using System.IO;
using Autodesk.Revit.DB;
using MelviVik.Utilities.AppDomainUtils;

namespace MelviVik.Revit.Extentions.Utilities
{
    /// <summary>
    /// Where the product's library of type and parameter files is installed.
    /// </summary>
    public static class LibraryUtilities
    {
        /// <summary>
        /// The installed component's library folder, else the one kept in the AppDomain.
        /// </summary>
        public static string GetInstalledLibraryLocation(string libraryLocation)
        {
            return string.IsNullOrEmpty(libraryLocation) ? ConfigAppDomain.GetComponentLibaryPath() : libraryLocation;
        }

        /// <summary>
        /// The library's Metric or Imperial folder for the document's unit system.
        /// </summary>
        public static string GetLibraryLocation(DisplayUnit displayUnit, string installedLibraryLocation)
        {
            return Path.Combine(installedLibraryLocation, displayUnit == DisplayUnit.METRIC ? "Metric" : "Imperial");
        }
    }
}
