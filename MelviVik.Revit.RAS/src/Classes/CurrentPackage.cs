using System.IO;
using Ac.Products;

namespace MelviVik.Revit.RAS.Classes
{
    /// <summary>
    /// The licensed package that this add-in belongs to.
    /// </summary>
    internal static class CurrentPackage
    {
        public static Package Package = new Package { Id = "MelviVik.RAS", DisplayName = "MelviVik Rooms, Areas and Spaces" };

        public static InstalledPackage InstalledPackage = new InstalledPackage { Package = Package, Version = typeof(CurrentPackage).Assembly.GetName().Version.ToString() };
    }

    /// <summary>
    /// This add-in as an installed component, with its library of type and parameter files
    /// beside the assembly.
    /// </summary>
    internal static class CurrentComponent
    {
        public static Component Component = new Component { DisplayName = "Rooms, Areas and Spaces" };

        public static InstalledComponent InstalledComponent = new InstalledComponent
        {
            LibraryLocation = Path.Combine(Path.GetDirectoryName(typeof(CurrentComponent).Assembly.Location), "Library")
        };
    }

    internal static class CurrentComponentId
    {
        public const string Id = "MelviVik.Revit.RAS";
    }
}
