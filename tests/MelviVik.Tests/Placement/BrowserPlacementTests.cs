/*
 * Checks that the space and room placement commands, with the project-source setting saved, copy
 * the element selected in the browser grid to each queued point. The constructor saves that
 * setting, adds a second enclosed region on level 1 and queues two points, and Dispose deletes the
 * setting file. Press builds a dialog handler that logs the grid's row count in rows, selects the
 * rows whose Tag is a chosen element and clicks a button. Each test gives its handlers to Dialogs,
 * runs a command through CoreRunner, then reads the model back through All.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI;
using MelviVik.Revit.RAS.Forms;
using MelviVik.Tests.Support;
using MelviVik.Utilities.AppDomainUtils;
using Xunit;
using Form = System.Windows.Forms.Form;

namespace MelviVik.Tests.Placement
{
    /// <summary>
    /// The project path of PlaceSpace and PlaceRooms: with spaces (rooms) in the model and the saved
    /// setting, copies of the one chosen in the element browser go to the clicked points.
    /// </summary>
    [Collection("AppDomain")]
    public class BrowserPlacementTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test starts from its own model and
        /// an empty row log.
        /// </summary>
        readonly SampleModel model = new SampleModel();
        /// <summary>
        /// Row counts seen by each Press handler, in call order: {1, 3} means the first dialog
        /// listed only the original and the second also listed the copies at the two queued points.
        /// </summary>
        readonly List<int> rows = new List<int>();

        public BrowserPlacementTests()
        {
            // Runs before the settings file is written and before any command runs.
            ConfigAppDomain.InitAppDomain("en", "MelviVik.Tests", "RAS", "", "Rooms, Areas and Spaces");
            // Saved under the same file name that Dispose deletes, so no other test class in the
            // collection inherits this setting.
            ApplicationData.SerializeXml(new DataLoadSettings { SpaceFromProject = true, RoomFromProject = true }, "DataLoadSettings.xml");
            // This region spans x 40 to 60 and y 0 to 15, so the queued point at (50, 7) falls
            // inside it.
            model.Doc.AddEnclosedRegion(model.Level1, new XYZ(40, 0, 0), new XYZ(60, 0, 0), new XYZ(60, 15, 0), new XYZ(40, 15, 0));
            model.Selection.QueuePoint(new XYZ(30, 7, 0));
            model.Selection.QueuePoint(new XYZ(50, 7, 0));
        }

        public void Dispose()
        {
            ApplicationData.DeleteFile("DataLoadSettings.xml");
        }

        static DataGridView Grid(Form form)
        {
            // The search also looks inside nested controls, and Single fails the test if the
            // dialog has no grid or more than one.
            return (DataGridView)form.Controls.Find("dataGridViewElements", true).Single();
        }

        static void Click(Form form, string button)
        {
            ((Button)form.Controls.Find(button, true).Single()).PerformClick();
        }

        /// <summary> Selects the rows of the given elements and presses the button. </summary>
        Action<Form> Press(string button, params Element[] chosen)
        {
            return f =>
            {
                // The count is taken before any selection changes, so it shows what the dialog
                // listed when it opened.
                rows.Add(Grid(f).Rows.Count);
                foreach (DataGridViewRow row in Grid(f).Rows)
                {
                    // A row ends up selected only when its Tag is one of the chosen elements, so
                    // calling Press with no elements clears every row.
                    row.Selected = chosen.Contains(row.Tag);
                }
                Click(f, button);
            };
        }

        T[] All<T>() where T : SpatialElement
        {
            // Sorting by the X of the location point puts the original at x 10 first, followed by
            // the copies at 30 and 50.
            return new FilteredElementCollector(model.Doc).OfClass(typeof(SpatialElement)).ToElements().OfType<T>().OrderBy(e => ((LocationPoint)e.Location).Point.X).ToArray();
        }

        [Fact]
        public void PlaceSpace_CopiesTheChosenSpaceToEachPoint()
        {
            var chosen = model.Add(d =>
            {
                var s = d.Create.NewSpace(model.Level1, new UV(10, 7));
                // The airflow and the limit offset are given distinctive values so the asserts
                // below can show that each copy carries them.
                s.get_Parameter(BuiltInParameter.ROOM_DESIGN_SUPPLY_AIRFLOW_PARAM).Set(6.0);
                s.LimitOffset = 12;
                return s;
            });

            using (var dialogs = new Dialogs(Press("buttonInsertSpace", chosen), Press("buttonOK")))
            {
                Assert.Equal(Result.Succeeded, CoreRunner.Run(model.UiApp, "PlaceSpace"));
                Assert.Equal(new[] { "Place Spaces", "Place Spaces" }, dialogs.Shown);
            }

            var spaces = All<Space>();
            Assert.Equal(new[] { 1, 3 }, rows);
            Assert.Equal(new[] { 6.0, 6.0, 6.0 }, spaces.Select(s => s.get_Parameter(BuiltInParameter.ROOM_DESIGN_SUPPLY_AIRFLOW_PARAM).AsDouble()));
            Assert.Equal(new[] { 12.0, 12.0, 12.0 }, spaces.Select(s => s.LimitOffset));
            // The three numbers are distinct, so the copies take new numbers rather than the
            // original's.
            Assert.Equal(3, spaces.Select(s => s.Number).Distinct().Count());
        }

        [Fact]
        public void PlaceRooms_CopiesTheChosenRoomToEachPoint()
        {
            var chosen = model.Add(d =>
            {
                var r = d.Create.NewRoom(model.Level1, new UV(10, 7));
                r.Name = "Lab";
                r.LimitOffset = 12;
                return r;
            });

            using (new Dialogs(Press("buttonInsertRoom", chosen), Press("buttonOK")))
            {
                Assert.Equal(Result.Succeeded, CoreRunner.Run(model.UiApp, "PlaceRooms"));
            }

            var rooms = All<Room>();
            Assert.Equal(new[] { 1, 3 }, rows);
            Assert.Equal(new[] { 12.0, 12.0, 12.0 }, rooms.Select(r => r.LimitOffset));
            Assert.Equal(3, rooms.Select(r => r.Number).Distinct().Count());
        }

        [Fact]
        public void Insert_WithNoRowOrTwoRowsSelectedAsksForOneAndInsertsNothing()
        {
            // Two spaces give the grid two rows, which lets the second press select more than one.
            var spaces = new[] { 10, 30 }.Select(x => model.Add(d => d.Create.NewSpace(model.Level1, new UV(x, 7)))).ToArray();

            // The presses run after the timer's tick, so that it answers the messages they show.
            using (var dialogs = new Dialogs((Action<Form>)(f => f.BeginInvoke((Action)(() =>
            {
                // Nothing is selected on this press; the next press selects both rows.
                Press("buttonInsertSpace")(f);
                Press("buttonInsertSpace", spaces)(f);
                Click(f, "buttonCancel");
            }))), DialogResult.OK, DialogResult.OK))
            {
                Assert.Equal(Result.Cancelled, CoreRunner.Run(model.UiApp, "PlaceSpace"));
                Assert.Equal(new[] { "Place Spaces", "Please select exactly one row.", "Please select exactly one row." }, dialogs.Shown);
            }

            // Both refused presses left the model unchanged, and no point was picked, so both
            // queued points are still waiting.
            Assert.Equal(2, All<Space>().Length);
            Assert.Equal(2, model.Selection.QueuedPickCount);
        }
    }
}
