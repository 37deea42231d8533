/*
 * Checks that inserting a row from the data-reader type table first creates shared parameters for
 * the columns the elements lack and binds them, then writes the chosen row's values. It also
 * checks that ReadDataFile binds only the columns that get a parameter group. Each test points the
 * application at an empty shared-parameter file in its own temp folder, so the group and parameter
 * lines the commands write there can be read back. Click wraps a setup action that runs before a
 * named button is pressed, and InsertToilet uses it on the type grid.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI;
using MelviVik.Tests.Support;
using MelviVik.Utilities.AppDomainUtils;
using Xunit;
using Form = System.Windows.Forms.Form;

namespace MelviVik.Tests.Placement
{
    /// <summary>
    /// The data reader binds the parameter columns that the elements lack before it writes the values. A data-load
    /// setting saved earlier would take the rooms from the project: it is removed.
    /// </summary>
    [Collection("AppDomain")]
    public class DataReaderBindingTests : IDisposable
    {
        readonly SampleModel model = new SampleModel();
        /// <summary>
        /// The GUID in "N" format is 32 hex digits with no dashes, so each test gets its own folder
        /// name.
        /// </summary>
        readonly string temp = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

        public DataReaderBindingTests()
        {
            // The folder has to exist before the shared-parameter file is written into it below.
            Directory.CreateDirectory(temp);
            ConfigAppDomain.InitAppDomain("en", "MelviVik.Tests", "RAS", "", "Rooms, Areas and Spaces");
            ApplicationData.DeleteFile("DataLoadSettings.xml");
            model.Doc.Application.SharedParametersFilename = Path.Combine(temp, "shared.txt");
            // An empty file gives the commands a shared-parameter file with no groups, so the
            // group and PARAM lines asserted later can only have come from the command.
            File.WriteAllText(model.Doc.Application.SharedParametersFilename, "");
        }

        public void Dispose()
        {
            // Deleting recursively removes the shared file and any data files a test wrote into
            // the folder.
            Directory.Delete(temp, true);
        }

        static Action<Form> Click(string button, Action<Form> before)
        {
            return f =>
            {
                // The setup runs first, so its grid or text box changes are in place when the
                // button is pressed.
                before(f);
                ((Button)f.Controls.Find(button, true).Single()).PerformClick();
            };
        }

        /// <summary> Chooses the fourth type of the data-reader dialog (Toilet, "WC") and presses Insert. </summary>
        static readonly Action<Form> InsertToilet = Click("buttonInsert", f =>
        {
            var grid = (DataGridView)f.Controls.Find("dataGridView", true).Single();
            grid.CurrentCell = grid.Rows[3].Cells[0];
        });

        string[] SharedFile()
        {
            // The file is read again on every call, so lines the command has just written are
            // seen.
            return File.ReadAllLines(model.Doc.Application.SharedParametersFilename);
        }

        [Fact]
        public void PlaceRooms_BindsTheMissingColumnToEveryRoomAndWritesTheChosenRow()
        {
            // This room exists before the command runs, so it shows that the binding reaches rooms
            // the command did not place.
            var existing = model.Add(d => d.Create.NewRoom(model.Level1, new UV(10, 7)));
            model.Selection.QueuePoint(new XYZ(30, 7, 0));

            // The first handler answers the type dialog and the second presses OK on the dialog
            // that follows.
            using (new Dialogs(InsertToilet, Click("buttonOK", f => { })))
            {
                Assert.Equal(Result.Succeeded, CoreRunner.Run(model.UiApp, "PlaceRooms"));
            }

            var placed = new FilteredElementCollector(model.Doc).OfClass(typeof(SpatialElement)).ToElements().OfType<Room>().Single(r => r.Id != existing.Id);
            var parameters = new[] { existing, placed }.Select(r => r.LookupParameter("HVAC Id")).ToArray();
            Assert.All(parameters, p => Assert.True(p.IsShared));
            Assert.All(parameters, p => Assert.Equal(GroupTypeId.IdentityData, p.Definition.GetGroupTypeId()));
            // The existing room gets the bound parameter but no value (null), while the placed
            // room gets the chosen row's "WC".
            Assert.Equal(new[] { null, "WC" }, parameters.Select(p => p.AsString()));
            // Shared-parameter files are tab-separated; this is the GROUP line with id 1 and the
            // group name the app domain was initialised with.
            Assert.Contains("GROUP\t1\tRooms, Areas and Spaces", SharedFile());
            // The parameter is declared on a PARAM line with its name followed by the TEXT data
            // type.
            Assert.Contains(SharedFile(), l => l.StartsWith("PARAM") && l.Contains("\tHVAC Id\tTEXT\t"));
        }

        [Fact]
        public void PlaceRooms_AfterSpacesBindsTheirSharedColumnToRoomsToo()
        {
            // The five handlers serve three runs in order: type grid and OK for PlaceSpace, the
            // same for PlaceRooms, then a plain OK for the message AutomaticalyPlaceSpace shows.
            using (new Dialogs(InsertToilet, Click("buttonOK", f => { }), InsertToilet, Click("buttonOK", f => { }), DialogResult.OK))
            {
                // Each point is queued just before its command, so each command picks exactly one
                // point.
                model.Selection.QueuePoint(new XYZ(10, 7, 0));
                Assert.Equal(Result.Succeeded, CoreRunner.Run(model.UiApp, "PlaceSpace"));
                model.Selection.QueuePoint(new XYZ(30, 7, 0));
                Assert.Equal(Result.Succeeded, CoreRunner.Run(model.UiApp, "PlaceRooms"));
                Assert.Equal(Result.Succeeded, CoreRunner.Run(model.UiApp, "AutomaticalyPlaceSpace"));
            }

            var elements = new FilteredElementCollector(model.Doc).OfClass(typeof(SpatialElement)).ToElements();
            // The null-conditional makes a missing parameter fail the assert as null instead of
            // throwing.
            Assert.Equal(new[] { "WC", "WC" }, new Element[] { elements.OfType<Space>().First(), elements.OfType<Room>().Single() }.Select(e => e.LookupParameter("HVAC Id")?.AsString()));
            // The space created automatically is the one beside the room at x 30; the one placed
            // by PlaceSpace stands at x 10.
            var automatic = elements.OfType<Space>().Single(s => s.Location is LocationPoint point && point.Point.X > 20);
            // The automatic space gets 2.0 exhaust airflow through the HVAC Id the room received
            // from the WC row.
            Assert.Equal(2.0, automatic.get_Parameter(BuiltInParameter.ROOM_DESIGN_EXHAUST_AIRFLOW_PARAM).AsDouble());
        }

        [Fact]
        public void ReadDataFile_BindsOnlyTheNumberedColumnsAndNumbersAsNumbers()
        {
            var space = model.Add(d => d.Create.NewSpace(model.Level1, new UV(10, 7)));
            space.Name = "Lab";
            // What the reader binds is decided by the segments of this file name: the asserts show
            // Lighting Load bound on a space in the mechanical loads group.
            var path = Path.Combine(temp, "Loads.PN_2.pg_mechanical_loads.OST_MEPSpaces.txt");
            // Tab-separated columns with one header line; the data row matches the space through
            // its name, Lab.
            File.WriteAllText(path, "Name\tLighting Load\tOccupancy\nLab\t1.5\tOffice\n");

            using (new Dialogs(Click("buttonOK", f => f.Controls.Find("textBoxFile", true).Single().Text = path)))
            {
                Assert.Equal(Result.Succeeded, CoreRunner.Run(model.UiApp, "ReadDataFile"));
            }

            var load = space.LookupParameter("Lighting Load");
            // 1.5 reads back as a double, so the value was stored as a number and not as text.
            Assert.Equal(1.5, load.AsDouble());
            Assert.Equal(GroupTypeId.MechanicalLoads, load.Definition.GetGroupTypeId());
            // Occupancy gets no binding, so LookupParameter returns null.
            Assert.Null(space.LookupParameter("Occupancy"));
        }
    }
}
