// Stand-in for the Ac.Products descriptions of an installed product, which cannot be had here:
// plain data classes for the package, the component and where they are installed.
using System.Collections.Generic;

namespace Ac.Products
{
    public class Component
    {
        public string DisplayName { get; set; }

        public List<ComponentParameter> Parameters { get; set; } = new List<ComponentParameter>();
    }

    public class ComponentParameter
    {
        public string Key { get; set; }

        public string Value { get; set; }
    }

    public class InstalledComponent
    {
        public string LibraryLocation { get; set; }
    }

    public class Package
    {
        public string Id { get; set; }

        public string DisplayName { get; set; }
    }

    public class InstalledPackage
    {
        public Package Package { get; set; }

        public string Version { get; set; }
    }
}
