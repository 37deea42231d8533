/*
 * Tests the commands that place spaces and rooms from a type table at queued points, replace a
 * space already standing at a point, refuse views that are not plans, and place spaces from rooms
 * by their HVAC Id, either for all rooms or for the selection only. They also cover the data-load
 * and placement settings dialogs and ReadDataFile. Find stops an unexpected dialog by cancelling
 * it and throwing, and Insert and Click build Dialogs handlers on top of it. RoomsWithHvacIds
 * creates a shared text parameter in a temp file, binds it to rooms and adds one named room per
 * id, twenty units apart.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI;
using MelviVik.Revit.RAS.Classes;
using MelviVik.Tests.Support;
using MelviVik.Utilities.AppDomainUtils;
using Xunit;
using Form = System.Windows.Forms.Form;

namespace MelviVik.Tests.Placement
{
    /// <summary> The saved settings are removed before and after each test. </summary>
    [Collection("AppDomain")]
    public class PlacementTests : IDisposable
    {
        readonly SampleModel model = new SampleModel();
        readonly string temp = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

        public PlacementTests()
        {
            Directory.CreateDirectory(temp);
            // Deleting here as well as in Dispose also clears files left behind by other classes
            // that share the AppDomain collection.
            DeleteSettings();
        }

        public void Dispose()
        {
            DeleteSettings();
            Directory.Delete(temp, true);
        }

        static void DeleteSettings()
        {
            // The initialisation sits inside the helper, so it also holds when Dispose calls it.
            ConfigAppDomain.InitAppDomain("en", "MelviVik.Tests", "RAS", "", "Rooms, Areas and Spaces");
            // The data-load setting and the space and room placement configurations, which are the
            // files the commands under test save.
            foreach (var file in new[] { "DataLoadSettings.xml", "SpacePlacementConfiguration.xml", "RoomPlacementConfiguration.xml" })
            {
                ApplicationData.DeleteFile(file);
            }
        }

        /// <summary> A form without the control is not the one expected: it is cancelled. </summary>
        static T Find<T>(Form form, string name) where T : Control
        {
            // The search looks through nested controls as well.
            var found = form.Controls.Find(name, true);
            if (found.Length == 0)
            {
                // Setting DialogResult on a modal form closes it, so the run does not stay blocked
                // on it; the exception then reports the form's title.
                form.DialogResult = DialogResult.Cancel;
                throw new InvalidOperationException("Unexpected dialog: " + form.Text);
            }
            // When more than one control has the name, the first match is used.
            return (T)found[0];
        }

        /// <summary> Chooses the row of the data-reader dialog, after sorting it by the column when one is named, and presses Insert. </summary>
        static Action<Form> Insert(int row, string sortBy = null)
        {
            return f =>
            {
                var grid = Find<DataGridView>(f, "dataGridView");
                // Sorting happens before the row is indexed, so row refers to the sorted order:
                // Insert(0, "Name") takes the alphabetically first type, which the test expects to
                // be Corridor.
                if (sortBy != null) grid.Sort(grid.Columns[sortBy], ListSortDirection.Ascending);
                // Setting CurrentCell picks the row that Insert acts on.
                grid.CurrentCell = grid.Rows[row].Cells[0];
                Find<Button>(f, "buttonInsert").PerformClick();
            };
        }

        static Action<Form> Click(string button, Action<Form> before = null)
        {
            return f =>
            {
                // The setup is optional; with none, the button is pressed straight away.
                before?.Invoke(f);
                Find<Button>(f, button).PerformClick();
            };
        }

        T[] All<T>() where T : Element
        {
            // The order is whatever the collector returns; tests that compare sequences sort
            // first.
            return new FilteredElementCollector(model.Doc).OfClass(typeof(SpatialElement)).ToElements().OfType<T>().ToArray();
        }

        static double Supply(Space space)
        {
            return space.get_Parameter(BuiltInParameter.ROOM_DESIGN_SUPPLY_AIRFLOW_PARAM).AsDouble();
        }

        /// <summary> Binds the HVAC Id text parameter to rooms and adds a room with that id in each region of level 1. </summary>
        Room[] RoomsWithHvacIds(params string[] hvacIds)
        {
            model.Doc.Application.SharedParametersFilename = Path.Combine(temp, "shared.txt");
            // Starting from an empty file means the group created below is the only one.
            File.WriteAllText(model.Doc.Application.SharedParametersFilename, "");
            // A text parameter named HVAC Id, in a group named RAS.
            var definition = model.Doc.Application.OpenSharedParameterFile().Groups.Create("RAS").Definitions.Create(new ExternalDefinitionCreationOptions("HVAC Id", SpecTypeId.String.Text));
            var categories = new CategorySet();
            categories.Insert(Category.GetCategory(model.Doc, BuiltInCategory.OST_Rooms));
            // This is an instance binding to the Rooms category only, so spaces do not get the
            // parameter from it.
            model.Add(d => d.ParameterBindings.Insert(definition, new InstanceBinding(categories)));
            return hvacIds.Select((id, i) => model.Add(d =>
            {
                // Room i is placed at x = 10 + 20i, so "MTG", "XXX" put rooms at 10 and 30, the
                // points the placement tests also use.
                var room = d.Create.NewRoom(model.Level1, new UV(10 + 20 * i, 7));
                room.Name = "Room " + i;
                // The value can be set only because the binding was inserted first.
                room.LookupParameter("HVAC Id").Set(id);
                return room;
            })).ToArray();
        }

        [Fact]
        public void PlaceSpace_PlacesSpacesOfTheChosenTypeAtEachPoint()
        {
            // Naming the room lets the test check that a space placed inside it takes the room's
            // name and not the type's.
            model.Add(d => d.Create.NewRoom(model.Level1, new UV(10, 7))).Name = "Lab";
            model.Selection.QueuePoint(new XYZ(10, 7, 0));
            model.Selection.QueuePoint(new XYZ(30, 7, 0));

            // Insert(1) takes the second type row, which the asserts expect to be Meeting Room.
            using (new Dialogs(Insert(1), Click("buttonOK")))
            {
                Assert.Equal(Result.Succeeded, CoreRunner.Run(model.UiApp, "PlaceSpace"));
            }

            var spaces = All<Space>().OrderBy(s => ((LocationPoint)s.Location).Point.X).ToArray();
            // The space at x 10 takes Lab from the room, while the one at 30, where there is no
            // room, takes the type name; both get the type's 6.0 supply.
            Assert.Equal(new[] { "Lab", "Meeting Room" }, spaces.Select(s => s.get_Parameter(BuiltInParameter.ROOM_NAME).AsString()));
            Assert.Equal(new[] { 6.0, 6.0 }, spaces.Select(Supply));
            // Compared to six decimal places.
            Assert.Equal(300, spaces[0].Area, 6);
            Assert.Equal("Meeting space", spaces[1].LookupParameter("Comments").AsString());
        }

        [Fact]
        public void PlaceSpace_FromATypeGridSortedByNamePlacesTheChosenType()
        {
            model.Selection.QueuePoint(new XYZ(30, 7, 0));

            using (new Dialogs(Insert(0, "Name"), Click("buttonOK")))
            {
                Assert.Equal(Result.Succeeded, CoreRunner.Run(model.UiApp, "PlaceSpace"));
            }

            var space = All<Space>().Single();
            Assert.Equal("Corridor", space.get_Parameter(BuiltInParameter.ROOM_NAME).AsString());
            Assert.Equal(1.0, Supply(space));
        }

        [Theory]
        [InlineData(DialogResult.Yes, "Office")]
        [InlineData(DialogResult.No, "Old")]
        public void PlaceSpace_AtAPointInASpaceAsksBeforeReplacingIt(DialogResult answer, string nameAfter)
        {
            model.Add(d => d.Create.NewSpace(model.Level1, new UV(10, 7))).Name = "Old";
            model.Selection.QueuePoint(new XYZ(10, 7, 0));

            // The answer handler sits between the type dialog and OK because the replace question
            // comes after a type is chosen.
            using (var dialogs = new Dialogs(Insert(0), answer, Click("buttonOK")))
            {
                Assert.Equal(Result.Succeeded, CoreRunner.Run(model.UiApp, "PlaceSpace"));
                // The question names the existing space by name and number, Old 1.
                Assert.Equal("The space Old 1 stands at this point. Replace it?", dialogs.Shown[1]);
            }

            // Yes replaces the space with the Office type; No keeps Old.
            Assert.Equal(nameAfter, All<Space>().Single().get_Parameter(BuiltInParameter.ROOM_NAME).AsString());
        }

        [Fact]
        public void PlaceSpace_InAViewThatIsNotAPlanIsRefused()
        {
            // A ceiling plan is neither a floor plan nor an area plan, so the command refuses it
            // before any dialog.
            model.UiApp.ActiveUIDocument.ActiveView = ViewPlan.Create(model.Doc, model.Level1, ViewType.CeilingPlan);

            // The single OK answers the refusal message.
            using (var dialogs = new Dialogs(DialogResult.OK))
            {
                Assert.Equal(Result.Cancelled, CoreRunner.Run(model.UiApp, "PlaceSpace"));
                Assert.Equal(new[] { "Please open a floor plan or an area plan view." }, dialogs.Shown);
            }
            Assert.Empty(All<Space>());
        }

        /// <summary> The switch to the floor plan commits the command's transaction, which must start again for the next point. </summary>
        [Theory]
        [InlineData("PlaceSpace")]
        [InlineData("PlaceRooms")]
        public void Place_InAnAreaPlanSwitchesToTheLevelsFloorPlanAndGoesOnPlacing(string command)
        {
            model.UiApp.ActiveUIDocument.ActiveView = model.AreaPlan1;
            model.Selection.QueuePoint(new XYZ(10, 7, 0));
            model.Selection.QueuePoint(new XYZ(30, 7, 0));

            using (var dialogs = new Dialogs(Insert(0), Click("buttonOK")))
            {
                Assert.Equal(Result.Succeeded, CoreRunner.Run(model.UiApp, command));
                // Only the type dialog and the one after it appear, so the switch to the floor
                // plan asks nothing.
                Assert.Equal(2, dialogs.Shown.Count);
            }

            // The active view has to be the very floor plan object of level 1, not an equal copy.
            Assert.Same(model.FloorPlan1, model.UiApp.ActiveUIDocument.ActiveView);
            // Two elements of area 300 show that the second point was placed after the view
            // switch.
            Assert.Equal(new[] { 300.0, 300.0 }, All<SpatialElement>().Select(e => e.Area));
        }

        [Fact]
        public void PlaceRooms_PlacesRoomsOfTheChosenType()
        {
            model.Selection.QueuePoint(new XYZ(30, 7, 0));

            // Insert(3) takes the fourth type row, Toilet.
            using (var dialogs = new Dialogs(Insert(3), Click("buttonOK")))
            {
                Assert.Equal(Result.Succeeded, CoreRunner.Run(model.UiApp, "PlaceRooms"));
                Assert.Equal(2, dialogs.Shown.Count);
            }

            var room = All<Room>().Single();
            Assert.Equal(new[] { "Toilet", "Toilet" }, new[] { room.get_Parameter(BuiltInParameter.ROOM_NAME).AsString(), room.LookupParameter("Comments").AsString() });
            Assert.Equal(300, room.Area, 6);
        }

        [Fact]
        public void AutomaticalyPlaceSpace_PlacesASpaceForEachRoomTypedByItsHvacId()
        {
            // MTG matches a space type and XXX matches none.
            RoomsWithHvacIds("MTG", "XXX");

            using (var dialogs = new Dialogs(DialogResult.OK))
            {
                Assert.Equal(Result.Succeeded, CoreRunner.Run(model.UiApp, "AutomaticalyPlaceSpace"));
                // Both rooms get a space, including the one whose id matches no type.
                Assert.Equal(new[] { "Rooms: 2. Spaces inserted: 2." }, dialogs.Shown);
            }

            var spaces = All<Space>().OrderBy(s => s.Number).ToArray();
            Assert.Equal(new[] { "Room 0", "Room 1" }, spaces.Select(s => s.get_Parameter(BuiltInParameter.ROOM_NAME).AsString()));
            // The MTG room's space gets 6.0 supply, as from the Meeting Room type, while the XXX
            // room's stays 0.0.
            Assert.Equal(new[] { 6.0, 0.0 }, spaces.Select(Supply));
        }

        [Fact]
        public void PlaceSpaceBySelectedRoom_PlacesASpaceForTheSelectedRoomOnly()
        {
            var rooms = RoomsWithHvacIds("OFF", "MTG");
            // Only the second room is selected, so the first must not get a space.
            model.Selection.SetElementIds(new[] { rooms[1].Id });

            using (new Dialogs(DialogResult.OK))
            {
                Assert.Equal(Result.Succeeded, CoreRunner.Run(model.UiApp, "PlaceSpaceBySelectedRoom"));
            }

            var space = All<Space>().Single();
            Assert.Equal("Room 1", space.get_Parameter(BuiltInParameter.ROOM_NAME).AsString());
            Assert.Equal(6.0, Supply(space));
        }

        [Fact]
        public void AutomaticalyPlaceSpace_WithATypeFileWithoutHvacIdsPlacesSpacesFromTheRoomsAlone()
        {
            RoomsWithHvacIds("MTG");
            // The installed library location is kept so the finally block can restore it.
            var library = CurrentComponent.InstalledComponent.LibraryLocation;
            Directory.CreateDirectory(Path.Combine(temp, "Metric", "Space_Types"));
            // The type file has Name and supply columns but no HVAC Id column, so no room id can
            // match a type.
            File.WriteAllText(Path.Combine(temp, "Metric", "Space_Types", "Space_Types.PN_14.pg_mechanical_loads.OST_MEPSpaces.txt"), "Name\tSpecified Supply Airflow\nOffice\t3\n");
            // From here on the command reads its type files from the temp folder.
            CurrentComponent.InstalledComponent.LibraryLocation = temp;
            try
            {
                using (new Dialogs(DialogResult.OK))
                {
                    Assert.Equal(Result.Succeeded, CoreRunner.Run(model.UiApp, "AutomaticalyPlaceSpace"));
                }
            }
            finally
            {
                // Restoring in finally keeps the real library for later tests even when the
                // command fails.
                CurrentComponent.InstalledComponent.LibraryLocation = library;
            }

            var space = All<Space>().Single();
            Assert.Equal("Room 0", space.get_Parameter(BuiltInParameter.ROOM_NAME).AsString());
            // The space still takes the room's name, but its supply stays 0.0 because no type
            // matched.
            Assert.Equal(0.0, Supply(space));
        }

        [Fact]
        public void DataLoadConfiguration_SavedSpaceFromProjectPlacesSpacesFromTheRooms()
        {
            RoomsWithHvacIds("MTG");
            // A space already stands at x 30, so the project holds a space to take data from.
            model.Add(d => d.Create.NewSpace(model.Level1, new UV(30, 7)));

            // The first handler ticks the checkbox and presses OK in the data-load dialog;
            // DialogResult.OK answers the message AutomaticalyPlaceSpace shows.
            using (new Dialogs(Click("buttonOK", f => Find<CheckBox>(f, "checkBoxSpaceFromProject").Checked = true), DialogResult.OK))
            {
                Assert.Equal(Result.Succeeded, CoreRunner.Run(model.UiApp, "DataLoadConfiguration"));
                // Reading the setting back confirms the dialog saved it before the second command
                // runs.
                Assert.True(MelviVik.Revit.RAS.Functions.CommonFunctions.GetDataLoadConfigurationSettings().SpaceFromProject);
                Assert.Equal(Result.Succeeded, CoreRunner.Run(model.UiApp, "AutomaticalyPlaceSpace"));
            }

            // Room 0's space keeps 0.0 supply instead of the 6.0 the library's MTG type gives.
            Assert.Equal(0.0, Supply(All<Space>().Single(s => s.get_Parameter(BuiltInParameter.ROOM_NAME).AsString() == "Room 0")));
        }

        [Fact]
        public void ConfigureSpacePlacement_SavedSettingsAreGivenToNewSpaces()
        {
            // Filled inside the dialog handler, since the grid only exists while the form is open.
            bool[] visible = null;
            model.Selection.QueuePoint(new XYZ(30, 7, 0));

            using (new Dialogs(Click("buttonOK", f =>
            {
                var grid = Find<DataGridView>(f, "dataGridView");
                // Visibility is read before the edit, to record which settings the dialog offers.
                visible = grid.Rows.Cast<DataGridViewRow>().Select(r => r.Visible).ToArray();
                // The fifth row's value cell gets the text "12", which PlaceSpace later applies as
                // a limit offset of 12.0.
                grid.Rows[4].Cells[1].Value = "12";
            }), Insert(0), Click("buttonOK")))
            {
                Assert.Equal(Result.Succeeded, CoreRunner.Run(model.UiApp, "ConfigureSpacePlacement"));
                Assert.Equal(Result.Succeeded, CoreRunner.Run(model.UiApp, "PlaceSpace"));
            }

            // Of the six rows, only the fifth is visible, the one edited above.
            Assert.Equal(new[] { false, false, false, false, true, false }, visible);
            Assert.Equal(12.0, All<Space>().Single().LimitOffset);
        }

        [Fact]
        public void ReadDataFile_WritesEachRowToTheMatchingElementsAndPassesOverTheOthers()
        {
            model.Add(d => d.Create.NewRoom(model.Level1, new UV(10, 7)));
            var other = model.Add(d => d.Create.NewRoom(model.Level1, new UV(30, 7)));
            var path = Path.Combine(temp, "Rooms.OST_Rooms.txt");
            // Row 1 matches the first room's number; number 9 matches no room, and the run must
            // still succeed.
            File.WriteAllText(path, "Number\tName\tComments\n1\tLab\tread\n9\tGhost\tnone\n");

            using (new Dialogs(Click("buttonOK", f => Find<TextBox>(f, "textBoxFile").Text = path)))
            {
                Assert.Equal(Result.Succeeded, CoreRunner.Run(model.UiApp, "ReadDataFile"));
            }

            var rooms = All<Room>().OrderBy(r => r.Number).ToArray();
            // Room.Name returns the name followed by the number, so "Lab 1" is room 1 renamed and
            // "Room 2" is untouched.
            Assert.Equal(new[] { "Lab 1", "Room 2" }, rooms.Select(r => r.Name));
            // The unmatched room's Comments stays null.
            Assert.Equal(new[] { "read", null }, rooms.Select(r => r.LookupParameter("Comments").AsString()));
        }
    }
}
