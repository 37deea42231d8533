// Stand-in for the CAD host's application services (Autodesk.Revit.ApplicationServices): the open documents,
// the shared parameter file setting and the library paths.
using System.Collections.Generic;
using System.IO;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.ApplicationServices
{
    /// <summary>The host application: its documents and settings.</summary>
    public partial class Application
    {
        internal readonly List<Document> documents = new List<Document>();
        internal IDictionary<string, string> libraryPaths = new Dictionary<string, string>();

        public string SharedParametersFilename { get; set; } = "";

        /// <summary>The shared parameter file, or null when none is set or it does not exist.</summary>
        public DefinitionFile OpenSharedParameterFile() =>
            string.IsNullOrEmpty(SharedParametersFilename) || !File.Exists(SharedParametersFilename) ? null : DefinitionFile.Read(SharedParametersFilename);

        public IDictionary<string, string> GetLibraryPaths() => new Dictionary<string, string>(libraryPaths);
        public void SetLibraryPaths(IDictionary<string, string> paths) => libraryPaths = new Dictionary<string, string>(paths);
    }

    /// <summary>The application as an add-in sees it at start-up.</summary>
    public partial class ControlledApplication
    {
        readonly Application _application;

        internal ControlledApplication(Application application)
        {
            _application = application;
        }

        public IDictionary<string, string> GetLibraryPaths() => _application.GetLibraryPaths();
        public void SetLibraryPaths(IDictionary<string, string> paths) => _application.SetLibraryPaths(paths);
    }
}
