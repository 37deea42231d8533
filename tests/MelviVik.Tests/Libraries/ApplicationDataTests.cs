/*
 * Tests the ApplicationData helpers that work in a folder derived from AppDomain settings: file
 * naming under existing-file rules, XML save and load with a version check, copying, renaming,
 * write probing, library path entries and folder creation. The constructor stores a unique product
 * name and the sub product "Sub" under the AppDomain keys the helpers read, so every path they
 * build lands in a folder private to the test. Dispose deletes that folder and the scratch temp
 * folder and then clears the keys. Paths are compared through Norm so that separators do not
 * matter.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.UI;
using MelviVik.Utilities.AppDomainUtils;
using Xunit;
using static MelviVik.Utilities.AppDomainUtils.ApplicationData;

namespace MelviVik.Tests.Libraries
{
    /// <summary> Each test works in its own product folder in AppData, removed afterwards. </summary>
    [Collection("AppDomain")]
    public class ApplicationDataTests : IDisposable
    {
        /// <summary>
        /// A new GUID per instance keeps each test's data folder apart from real data and from
        /// other tests.
        /// </summary>
        private readonly string _product = "MelviVik.Tests." + Guid.NewGuid().ToString("N");
        /// <summary>
        /// Scratch folder for files that live outside the data folder.
        /// </summary>
        private readonly string _temp = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

        public ApplicationDataTests()
        {
            // These keys must be set before any helper builds a path, since the data folder is
            // derived from them.
            ConfigAppDomain.SetValue("ApplicationData_ProductD43", _product);
            ConfigAppDomain.SetValue("ApplicationData_SubProductD43", "Sub");
            Directory.CreateDirectory(_temp);
        }

        public void Dispose()
        {
            // A test may never create the data folder, so it is checked first; the keys are
            // cleared last because GetApplicationData still needs them here.
            if (Directory.Exists(GetApplicationData())) Directory.Delete(GetApplicationData(), true);
            Directory.Delete(_temp, true);
            ConfigAppDomain.SetValue("ApplicationData_ProductD43", null);
            ConfigAppDomain.SetValue("ApplicationData_SubProductD43", null);
        }

        /// <summary>
        /// Round-trip type for the XML tests; a file whose MainVersion or ProductVersion differs
        /// from these defaults is refused by the checked read.
        /// </summary>
        public class Settings
        {
            public string Name;
            public int MainVersion = 2;
            public string ProductVersion = "1.0";
        }

        /// <summary> The code joins with backslashes; MONO_IOMAP maps them, so compare with slashes. </summary>
        private static string Norm(string path)
        {
            return path.Replace('\\', '/');
        }

        private string DataFile(string name)
        {
            // Expected location of a named file in the tool folder, normalised like the results.
            return Norm(Path.Combine(GetApplicationDataAndToolFolder(), name));
        }

        [Fact]
        public void GetFileName_AppliesTheFileExistsActions()
        {
            // None returns the plain name and leaves any existing file in place.
            var path = GetFileName("report.xml", FileExistsAction.None);
            Assert.Equal(DataFile("report.xml"), Norm(path));
            File.WriteAllText(path, "old");

            Assert.Equal(DataFile("report.xml"), Norm(GetFileName("report.xml", FileExistsAction.None)));
            Assert.True(File.Exists(path));

            // AddIndex puts the first free number before the extension: report1 while only
            // report.xml exists, report2 once report1.xml is written too.
            var indexed = GetFileName("report.xml", FileExistsAction.AddIndex);
            Assert.Equal(DataFile("report1.xml"), Norm(indexed));
            File.WriteAllText(indexed, "");
            Assert.Equal(DataFile("report2.xml"), Norm(GetFileName("report.xml", FileExistsAction.AddIndex)));

            // DeleteOrAddIndex deletes the existing file and returns the plain name when the
            // delete succeeds.
            Assert.Equal(DataFile("report.xml"), Norm(GetFileName("report.xml", FileExistsAction.DeleteOrAddIndex)));
            Assert.False(File.Exists(path));

            File.WriteAllText(path, "old");
            // Delete removes the existing file; its return value is not checked here.
            GetFileName("report.xml", FileExistsAction.Delete);
            Assert.False(File.Exists(path));
        }

        [Fact]
        public void GetFileName_DeleteOrAddIndex_FallsBackToIndexWhenDeleteFails()
        {
            var path = GetFileName("locked.xml", FileExistsAction.None);
            File.WriteAllText(path, "kept");
            // An open stream does not stop a delete here; the immutable flag does for root,
            // a folder without write permission for other users.
            Run("chattr", "+i \"" + Norm(path) + "\"");
            Run("chmod", "555 \"" + GetApplicationDataAndToolFolder() + "\"");
            try
            {
                // With the delete refused, the helper falls back to the first index, and the
                // original file keeps its text.
                Assert.Equal(DataFile("locked1.xml"), Norm(GetFileName("locked.xml", FileExistsAction.DeleteOrAddIndex)));
                Assert.Equal("kept", File.ReadAllText(path));
            }
            finally
            {
                // Permissions and the flag are restored even on failure; otherwise Dispose could
                // not delete the folder.
                Run("chmod", "755 \"" + GetApplicationDataAndToolFolder() + "\"");
                Run("chattr", "-i \"" + Norm(path) + "\"");
            }
        }

        private static void Run(string program, string arguments)
        {
            // Standard error is redirected so that a refused command prints nothing; the exit code
            // is not checked.
            var startInfo = new ProcessStartInfo(program, arguments) { UseShellExecute = false, RedirectStandardError = true };
            using (var process = Process.Start(startInfo))
                process.WaitForExit();
        }

        [Fact]
        public void SerializeXml_RoundTripsInDataFolderAndByFullPath()
        {
            SerializeXml(new Settings { Name = "in data folder" }, "settings.xml");
            Assert.True(File.Exists(DataFile("settings.xml")));
            // A bare file name resolves to the data folder both for writing and for reading.
            Assert.Equal("in data folder", ((Settings)DeserializeXml(typeof(Settings), "settings.xml")).Name);

            var fullPath = Path.Combine(_temp, "settings.xml");
            SerializeXmlWithPath(new Settings { Name = "by path" }, fullPath);
            Assert.Equal("by path", ((Settings)DeserializeXmlFromPath(typeof(Settings), fullPath, true)).Name);

            // A missing file reads as null, whether named in the data folder or by full path.
            Assert.Null(DeserializeXml(typeof(Settings), "missing.xml"));
            Assert.Null(DeserializeXmlFromPath(typeof(Settings), Path.Combine(_temp, "missing.xml")));
        }

        [Fact]
        public void DeserializeXmlFromPath_WithCheck_RefusesOtherVersionsAndOtherRoots()
        {
            var oldMain = Path.Combine(_temp, "oldMain.xml");
            SerializeXmlWithPath(new Settings { Name = "old", MainVersion = 1 }, oldMain);
            var oldProduct = Path.Combine(_temp, "oldProduct.xml");
            SerializeXmlWithPath(new Settings { Name = "old", ProductVersion = "0.9" }, oldProduct);
            var otherRoot = Path.Combine(_temp, "other.xml");
            SerializeXmlWithPath(new List<string> { "x" }, otherRoot);

            // With the check on, a file with an older main version, an older product version or a
            // different root element is rejected as null.
            Assert.Null(DeserializeXmlFromPath(typeof(Settings), oldMain, true));
            Assert.Null(DeserializeXmlFromPath(typeof(Settings), oldProduct, true));
            Assert.Null(DeserializeXmlFromPath(typeof(Settings), otherRoot, true));
            // Without the check, the old file still loads with its stored version.
            Assert.Equal(1, ((Settings)DeserializeXmlFromPath(typeof(Settings), oldMain)).MainVersion);
        }

        [Fact]
        public void CopyFile2IsolatedStorage_ReplacesTheCopy_AndGivesEmptyWhenCopyFails()
        {
            var source = Path.Combine(_temp, "source.txt");
            File.WriteAllText(source, "first");
            // The copy lands in the data folder under the given name.
            var copy = CopyFile2IsolatedStorage(source, "copy.txt");
            Assert.Equal(DataFile("copy.txt"), Norm(copy));

            File.WriteAllText(source, "second");
            // A second copy overwrites the first copy's content.
            CopyFile2IsolatedStorage(source, "copy.txt");
            Assert.Equal("second", File.ReadAllText(copy));

            // A missing source gives an empty string rather than a path.
            Assert.Equal(string.Empty, CopyFile2IsolatedStorage(Path.Combine(_temp, "missing.txt"), "copy.txt"));
        }

        [Fact]
        public void RenameFile_MovesTheFileInTheDataFolder()
        {
            // The bool overload gives the data-folder path the starting file is written to.
            File.WriteAllText(GetFileName("old.txt", false), "text");
            // Both names are relative to the data folder.
            RenameFile("old.txt", "new.txt");
            Assert.False(File.Exists(DataFile("old.txt")));
            Assert.Equal("text", File.ReadAllText(DataFile("new.txt")));
        }

        [Fact]
        public void CheckWritePermissions_ProbesByWritingAFile()
        {
            Assert.True(CheckWritePermissionsInApplicationDataFolder(_temp));
            // The probe file is removed again, leaving the folder empty.
            Assert.Empty(Directory.GetFileSystemEntries(_temp));

            // A folder in the probe file's place makes the write fail.
            var blocked = Path.Combine(_temp, "blocked");
            Directory.CreateDirectory(Path.Combine(blocked, "test_Permissions.txt"));
            Assert.False(CheckWritePermissionsInApplicationDataFolder(blocked));

            // A folder that does not exist still reports true.
            Assert.True(CheckWritePermissionsInApplicationDataFolder(Path.Combine(_temp, "missing")));
        }

        [Fact]
        public void SetLibraryPaths_KeepsOneT4BEntry_AndRemoveFromLibraryPathDropsEverySpelling()
        {
            var application = new UIControlledApplication(new Application());
            application.ControlledApplication.SetLibraryPaths(new Dictionary<string, string>
                { { "Walls", "a" }, { "T4R Walls", "b" }, { "Doors", "d" } });

            // Setting "Walls" removes both the plain "Walls" entry and the "T4R Walls" one and
            // adds the path under "T4B Walls", leaving unrelated entries alone.
            SetLibraryPaths(application, "Walls", "c");
            Assert.Equal(new Dictionary<string, string> { { "Doors", "d" }, { "T4B Walls", "c" } },
                application.ControlledApplication.GetLibraryPaths());

            // Removal by the plain name also drops the "T4B Walls" entry.
            RemoveFromLibraryPath(application, "Walls");
            Assert.Equal(new Dictionary<string, string> { { "Doors", "d" } },
                application.ControlledApplication.GetLibraryPaths());
        }

        [Fact]
        public void GetFileNameInFolder_OnMissingFolder_GivesTheFileInsideTheCreatedFolder()
        {
            var folder = Path.Combine(_temp, "missing");
            // The missing folder is created, and the returned path points to the file inside it.
            var path = GetFileNameInFolder("a.xml", folder, FileExistsAction.None);

            Assert.Equal(Norm(Path.Combine(folder, "a.xml")), Norm(path));
            Assert.True(Directory.Exists(folder));
            // Only the folder is created, not a folder at the file's path.
            Assert.False(Directory.Exists(path));
        }
    }
}
