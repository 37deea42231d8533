/*
 * Runs the room area and floor elevation commands end to end through CoreRunner against a
 * SampleModel and checks the values they write into room parameters. The constructor points the
 * application data settings at a fresh folder for each test, and Dispose deletes that folder and
 * the temporary shared parameter file. Configure must run before a command for the commands to
 * find their saved settings; the last test skips it on purpose to check the prompt shown when no
 * configuration exists.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.UI;
using MelviVik.Revit.Extentions.Calculate.Areas;
using MelviVik.Tests.Support;
using MelviVik.Utilities.AppDomainUtils;
using Xunit;

namespace MelviVik.Tests.RoomFigures
{
    /// <summary> Each test saves its configuration in its own data folder, removed afterwards. </summary>
    public class RoomFiguresTests : IDisposable
    {
        readonly SampleModel model = new SampleModel();
        /// <summary>
        /// GetTempFileName creates the empty file at once, so it exists before Configure points
        /// Revit at it and can always be deleted in Dispose.
        /// </summary>
        readonly string sharedParameters = Path.GetTempFileName();

        public RoomFiguresTests()
        {
            ConfigAppDomain.SetValue("ApplicationData_ProductD43", "MelviVik.Tests");
            // The "N" format gives 32 hex digits with no hyphens, so every test instance gets its
            // own folder name and no test reads another's saved settings.
            ConfigAppDomain.SetValue("ApplicationData_SubProductD43_HACK", "RoomFigures." + Guid.NewGuid().ToString("N"));
        }

        public void Dispose()
        {
            if (Directory.Exists(ApplicationData.GetApplicationDataAndToolFolder())) Directory.Delete(ApplicationData.GetApplicationDataAndToolFolder(), true);
            // The value is cleared only after the folder has been deleted, because the folder path
            // is built from it.
            ConfigAppDomain.SetValue("ApplicationData_SubProductD43_HACK", null);
            File.Delete(sharedParameters);
        }

        /// <summary> Binds the room parameters Windows, Doors, Floor (areas) and Elevation (length), and saves them as the configuration. </summary>
        void Configure()
        {
            // The file name must be set before OpenSharedParameterFile, which opens the file named
            // here.
            model.Doc.Application.SharedParametersFilename = sharedParameters;
            var group = model.Doc.Application.OpenSharedParameterFile().Groups.Create("Rooms");
            var rooms = new CategorySet();
            rooms.Insert(model.Doc.Settings.Categories[BuiltInCategory.OST_Rooms]);
            foreach (var name in new[] { "Windows", "Doors", "Floor", "Elevation" })
            {
                // Elevation is a length and the other three are areas, so each parameter stores a
                // double in Revit's internal units.
                var definition = group.Definitions.Create(new ExternalDefinitionCreationOptions(name, name == "Elevation" ? SpecTypeId.Length : SpecTypeId.Area));
                // An instance binding on the Rooms category gives every room its own value for
                // each parameter.
                model.Doc.ParameterBindings.Insert(definition, new InstanceBinding(rooms), GroupTypeId.Data);
            }
            // The saved names match the bound parameters, so the commands read and write exactly
            // these four.
            ApplicationData.SerializeXml(new AreasCalculatorSettings
                { WindowsAreaParameter = "Windows", DoorsAreaParameter = "Doors", FloorAreaParameter = "Floor", FloorElevationParameter = "Elevation" }, AreasCalculator.SettingsFileName);
        }

        static double Value(Room room, string name) => room.LookupParameter(name).AsDouble();

        Room NewRoom(Level level, double x, double y) => model.Add(d => d.Create.NewRoom(level, new UV(x, y)));

        /// <summary>
        /// Single throws unless exactly one wall on that level has a location curve passing within
        /// 1e-6 of the point at the level's elevation.
        /// </summary>
        Wall WallAt(Level level, double x, double y) => new FilteredElementCollector(model.Doc).OfClass(typeof(Wall)).Cast<Wall>()
            .Single(w => w.LevelId == level.Id && ((LocationCurve)w.Location).Curve.Distance(new XYZ(x, y, level.Elevation)) < 1e-6);

        void Insert(BuiltInCategory category, Level level, double x, double y, double width, double height)
        {
            // The family symbol is named after the category, with type "T", and is hosted in the
            // wall found at that point.
            model.Add(d => d.AddHostedInstance(FamilySymbol.Create(d, category, category.ToString(), "T"), WallAt(level, x, y), new XYZ(x, y, level.Elevation), width, height));
        }

        [Fact]
        public void UpdateArea_WritesTheWindowAndDoorAreasOfTheBoundingWallsAndTheFloorArea()
        {
            Configure();
            Room a = NewRoom(model.Level1, 10, 7), b = NewRoom(model.Level1, 30, 7);
            // Room a gets the 4 × 5 = 20 and 2 × 5 = 10 windows, totalling 30, and the 3 × 7 = 21
            // door; room b gets only the 6 × 4 = 24 window, so its door area is 0.
            Insert(BuiltInCategory.OST_Windows, model.Level1, 0, 7, 4, 5);
            Insert(BuiltInCategory.OST_Windows, model.Level1, 10, 0, 2, 5);
            Insert(BuiltInCategory.OST_Doors, model.Level1, 10, 15, 3, 7);
            Insert(BuiltInCategory.OST_Windows, model.Level1, 40, 7, 6, 4);

            Assert.Equal(Result.Succeeded, CoreRunner.Run(model.UiApp, "CommandUpdateArea"));

            Assert.Equal(new[] { 30.0, 21, 300 }, new[] { Value(a, "Windows"), Value(a, "Doors"), Value(a, "Floor") });
            Assert.Equal(new[] { 24.0, 0, 300 }, new[] { Value(b, "Windows"), Value(b, "Doors"), Value(b, "Floor") });
        }

        [Fact]
        public void UpdateArea_DoorBetweenTwoRoomsCountsInBoth_AndADoorThatTheBoundaryPassesTwiceCountsOnce()
        {
            Configure();
            // D beside C on level 2, sharing its wall at x = 20, with a wall jutting into D from x = 30 to 40.
            model.Doc.AddEnclosedRegion(model.Level2, new XYZ(20, 0, 0), new XYZ(40, 0, 0), new XYZ(40, 15, 0), new XYZ(20, 15, 0));
            // The open wall makes D's boundary run along both of its sides, so the door at x = 35
            // lies on that boundary twice.
            model.Doc.AddEnclosedRegion(model.Level2, new XYZ(30, 7, 0), new XYZ(40, 7, 0));
            Room c = NewRoom(model.Level2, 10, 7), d = NewRoom(model.Level2, 30, 3);
            // This 3 × 7 = 21 door sits in the shared wall at x = 20, so it counts once in C and
            // once in D.
            Insert(BuiltInCategory.OST_Doors, model.Level2, 20, 5, 3, 7);
            Insert(BuiltInCategory.OST_Doors, model.Level2, 35, 7, 2, 7);

            Assert.Equal(Result.Succeeded, CoreRunner.Run(model.UiApp, "CommandUpdateArea"));

            Assert.Equal(21, Value(c, "Doors"));
            // D gets the shared 21 plus the 2 × 7 = 14 door in the jutting wall, which is counted
            // only once.
            Assert.Equal(21 + 14, Value(d, "Doors"));
        }

        [Fact]
        public void UpdateFloorElevations_WritesLevelElevationPlusBaseOffset()
        {
            Configure();
            Room a = NewRoom(model.Level1, 10, 7), c = NewRoom(model.Level2, 10, 7);
            // Only room a gets an offset, so c shows the bare elevation of Level2.
            model.Add(d => a.BaseOffset = 0.5);

            Assert.Equal(Result.Succeeded, CoreRunner.Run(model.UiApp, "CommandUpdateFloorElevations"));

            // Level1 at 0 plus the 0.5 offset gives 0.5; the values are in Revit's internal length
            // units.
            Assert.Equal(0.5, Value(a, "Elevation"));
            Assert.Equal(10, Value(c, "Elevation"));
        }

        [Fact]
        public void Configuration_OffersTheRoomsWritableNumberParameters_ShowsAndSavesTheChoice()
        {
            Configure();
            NewRoom(model.Level1, 10, 7);
            object[] offered = null;
            object preselected = null;
            // The handler records what the form offers, changes two choices and clicks OK, which
            // stands in for a user answering the dialog.
            Action<Form> answer = form =>
            {
                ComboBox Combo(string name) => (ComboBox)form.Controls.Find(name, true).Single();
                offered = Combo("comboBoxWindowsArea").Items.Cast<object>().ToArray();
                preselected = Combo("comboBoxDoorsArea").SelectedItem;
                Combo("comboBoxWindowsArea").SelectedItem = "Floor";
                // Choosing the empty entry clears the doors parameter, which is then saved as an
                // empty string.
                Combo("comboBoxDoorsArea").SelectedItem = "";
                ((Button)form.Controls.Find("buttonOK", true).Single()).PerformClick();
            };

            using (new Dialogs(answer))
                Assert.Equal(Result.Succeeded, CoreRunner.Run(model.UiApp, "CommandConfiguration"));

            // The empty choice comes first, followed by all four bound room parameters in
            // alphabetical order.
            Assert.Equal(new object[] { "", "Doors", "Elevation", "Floor", "Windows" }, offered);
            Assert.Equal("Doors", preselected);
            var saved = AreasCalculator.LoadSettings();
            // Only the two edited choices change; Floor and Elevation keep the values saved by
            // Configure.
            Assert.Equal(new[] { "Floor", "", "Floor", "Elevation" },
                new[] { saved.WindowsAreaParameter, saved.DoorsAreaParameter, saved.FloorAreaParameter, saved.FloorElevationParameter });
        }

        [Fact]
        public void Configuration_Cancel_SavesNothing_AndTheUpdatesThenAskForAConfiguration()
        {
            NewRoom(model.Level1, 10, 7);
            // The answers are used in order: Cancel closes the configuration dialog, and OK
            // acknowledges the prompt shown by each of the two updates.
            using (var dialogs = new Dialogs(DialogResult.Cancel, DialogResult.OK, DialogResult.OK))
            {
                Assert.Equal(Result.Cancelled, CoreRunner.Run(model.UiApp, "CommandConfiguration"));
                // A cancelled configuration must not create the settings file, so the updates
                // below find no configuration.
                Assert.False(File.Exists(ApplicationData.GetFilePath(AreasCalculator.SettingsFileName)));

                Assert.Equal(Result.Cancelled, CoreRunner.Run(model.UiApp, "CommandUpdateArea"));
                Assert.Equal(Result.Cancelled, CoreRunner.Run(model.UiApp, "CommandUpdateFloorElevations"));
                // Each update shows the prompt once and then returns Cancelled, so the prompt
                // appears twice in total.
                Assert.Equal(2, dialogs.Shown.Count(s => s.StartsWith("Choose the room parameters")));
            }
        }
    }
}
