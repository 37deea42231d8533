/*
 * Runs the area commands through CoreRunner on a sample model with two rooms and checks what they
 * save and draw. Each test points the data-folder overrides at a fresh folder, answers the dialogs
 * through Dialogs and then reads back the rules file or collects the area lines and areas. Dispose
 * deletes that folder and clears the subproduct override.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using MelviVik.Revit.RAS.Classes;
using MelviVik.Revit.RAS.Forms;
using MelviVik.Tests.Support;
using MelviVik.Utilities.AppDomainUtils;
using Xunit;

namespace MelviVik.Tests.Areas
{
    /// <summary>
    /// Each test keeps the rules file in its own data folder (the subproduct override that
    /// ApplicationData reads over the one CoreRunner sets), removed afterwards. The sample's walls
    /// are interior walls 200 mm wide; rooms stand in A (0,0)-(20,15) and B (20,0)-(40,15).
    /// </summary>
    public class AreasTests : IDisposable
    {
        const string SubProduct = "ApplicationData_SubProductD43_HACK";
        /// <summary>
        /// Model lengths are in feet: 200 mm / 304.8 mm per foot ≈ 0.656168 ft, the wall width used
        /// in the expected coordinates and areas.
        /// </summary>
        static readonly double W = 200 / 304.8;
        readonly SampleModel model = new SampleModel();

        public AreasTests()
        {
            ConfigAppDomain.SetValue("ApplicationData_ProductD43", "MelviVik.Tests");
            // The "N" format writes the Guid as 32 hex digits without hyphens, so each test
            // instance gets a folder name of its own.
            ConfigAppDomain.SetValue(SubProduct, "Areas" + Guid.NewGuid().ToString("N"));
            // Commands run in this area plan unless a test switches the view.
            model.UiApp.ActiveUIDocument.ActiveView = model.AreaPlan1;
        }

        public void Dispose()
        {
            // The folder must be resolved before the override is cleared, or the path would point
            // at another folder.
            var folder = ApplicationData.GetApplicationDataAndToolFolder();
            if (Directory.Exists(folder)) Directory.Delete(folder, true);
            ConfigAppDomain.SetValue(SubProduct, null);
        }

        static RulesParametrsSerializationInfo ReadRules() =>
            (RulesParametrsSerializationInfo)ApplicationData.DeserializeXml(typeof(RulesParametrsSerializationInfo), PreselectedRulesXML.xmlFileName, true);

        /// <summary>
        /// Single throws when a wall function has no rule or more than one.
        /// </summary>
        static BoundaryLocation Rule(RulesParametrsSerializationInfo rules, WallFunction function) =>
            rules.rulesParameters.Single(r => r.WallFunction == function).BoundaryLocation;

        Element[] All(BuiltInCategory category) => new FilteredElementCollector(model.Doc).OfCategory(category).ToElements().ToArray();

        void AddRooms()
        {
            model.Add(d => d.Create.NewRoom(model.Level1, new UV(10, 7)));
            model.Add(d => d.Create.NewRoom(model.Level1, new UV(30, 7)));
        }

        [Fact]
        public void Configuration_SavesTheChosenRuleForEachWallFunction()
        {
            // The combo box index is set from the enum value, so this relies on the items being
            // listed in BoundaryLocation order.
            Action<Form> answer = form =>
            {
                ((ComboBox)form.Controls.Find("comboBoxExterior", true)[0]).SelectedIndex = (int)BoundaryLocation.OuterFace;
                ((Button)form.Controls.Find("buttonOK", true)[0]).PerformClick();
            };
            using (var dialogs = new Dialogs(answer))
            {
                Assert.Equal(Result.Succeeded, CoreRunner.Run(model.UiApp, "Configuration"));
                // Exactly one dialog is expected, and it is the configuration form.
                Assert.Equal(new[] { "Area Placement Configuration" }, dialogs.Shown);
            }

            var rules = ReadRules();
            // Six rules, one per wall function; only Exterior was changed, so Interior and
            // CoreShaft still hold their defaults.
            Assert.Equal(6, rules.rulesParameters.Count);
            Assert.Equal(BoundaryLocation.OuterFace, Rule(rules, WallFunction.Exterior));
            Assert.Equal(BoundaryLocation.WallCenter, Rule(rules, WallFunction.Interior));
            Assert.Equal(BoundaryLocation.InnerFace, Rule(rules, WallFunction.CoreShaft));
        }

        [Fact]
        public void CreateBoundariesAndAreas_DrawsTheLinesWhereTheRulesPutThemAndAnAreaInEachRoom()
        {
            // The rules file is written before the command runs so the command reads the changed
            // Interior rule instead of writing the defaults.
            var rules = AreasInsertConfigurationForm.GetDefaultConfiguration(null);
            rules.rulesParameters.Single(r => r.WallFunction == WallFunction.Interior).BoundaryLocation = BoundaryLocation.InnerFace;
            ApplicationData.SerializeXml(rules, PreselectedRulesXML.xmlFileName);
            AddRooms();

            // Answering OK to the "Keep them?" prompt keeps the inserted areas.
            using (var dialogs = new Dialogs(DialogResult.OK))
            {
                Assert.Equal(Result.Succeeded, CoreRunner.Run(model.UiApp, "CreateBoundariesAndAreas"));
                Assert.Equal(new[] { "2 areas were inserted. Keep them?" }, dialogs.Shown);
            }

            // Each room's lines follow its walls' faces, so the rooms' lines do not meet.
            var lines = All(BuiltInCategory.OST_AreaSchemeLines).Cast<ModelCurve>().Select(c => c.GeometryCurve).ToArray();
            // With inner faces each room has its own four lines, so 2 × 4 = 8.
            Assert.Equal(8, lines.Length);
            // Vertical lines are those whose end X values match; rounding to 6 digits removes
            // floating-point noise before comparing, e.g. W/2 ≈ 0.328084 and 20 − W/2 ≈ 19.671916.
            var xs = lines.Where(l => Math.Abs(l.GetEndPoint(0).X - l.GetEndPoint(1).X) < 1e-9).Select(l => Math.Round(l.GetEndPoint(0).X, 6)).OrderBy(x => x);
            Assert.Equal(new[] { W / 2, 20 - W / 2, 20 + W / 2, 40 - W / 2 }.Select(x => Math.Round(x, 6)), xs);
            // Each area loses half a wall on every side: (20 − W) × (15 − W) ≈ 19.343832 ×
            // 14.343832 ≈ 277.46 square feet.
            Assert.All(All(BuiltInCategory.OST_Areas).Cast<Area>(), a => Assert.Equal((20 - W) * (15 - W), a.Area, 6));
            Assert.Equal(2, All(BuiltInCategory.OST_Areas).Length);
        }

        [Fact]
        public void CreateBoundariesAndAreas_WritesAMissingRulesFileWithTheDefaultsAndUsesThem()
        {
            AddRooms();

            using (var dialogs = new Dialogs(DialogResult.OK))
            {
                CoreRunner.Run(model.UiApp, "CreateBoundariesAndAreas");
            }

            // The file was missing, so these values are the defaults the command wrote: WallCenter
            // for interior walls and InnerFace for exterior ones.
            Assert.Equal(BoundaryLocation.WallCenter, Rule(ReadRules(), WallFunction.Interior));
            Assert.Equal(BoundaryLocation.InnerFace, Rule(ReadRules(), WallFunction.Exterior));
            // Wall centres: the line between the rooms is drawn once.
            Assert.Equal(7, All(BuiltInCategory.OST_AreaSchemeLines).Length);
            // On wall centres each room keeps its full 20 × 15 = 300 square feet.
            Assert.Equal(new[] { 300.0, 300.0 }, All(BuiltInCategory.OST_Areas).Cast<Area>().Select(a => Math.Round(a.Area, 6)));
        }

        [Fact]
        public void InsertAreasFromDefault_PlacesAnAreaAtEachSelectedRoomAndNoLines()
        {
            AddRooms();
            // Room A was added first, at (10, 7).
            var roomA = All(BuiltInCategory.OST_Rooms).First();
            model.Selection.SetElementIds(new[] { roomA.Id });
            model.Add(d =>
            {
                var plane = SketchPlane.Create(d, model.Level1.Id);
                var corners = new[] { new XYZ(0, 0, 0), new XYZ(20, 0, 0), new XYZ(20, 15, 0), new XYZ(0, 15, 0) };
                // The index (i + 1) % 4 joins corner 3 back to corner 0 and closes the rectangle.
                for (var i = 0; i < 4; i++) d.Create.NewAreaBoundaryLine(plane, Line.CreateBound(corners[i], corners[(i + 1) % 4]), model.AreaPlan1);
                return plane;
            });

            Assert.Equal(Result.Succeeded, CoreRunner.Run(model.UiApp, "InsertAreasFromDefaultSettings"));

            var area = (Area)All(BuiltInCategory.OST_Areas).Single();
            Assert.Equal(300, area.Area, 6);
            // Only the four lines drawn above remain, so the command added no lines of its own.
            Assert.Equal(4, All(BuiltInCategory.OST_AreaSchemeLines).Length);
        }

        [Theory]
        [InlineData("floor plan", "Please open an area plan view that is not a gross building area plan.")]
        [InlineData("gross area plan", "Please open an area plan view that is not a gross building area plan.")]
        [InlineData("area plan without rooms", "There are no rooms on the level of this view.")]
        public void CreateBoundariesAndAreas_RefusesWithItsMessage(string view, string message)
        {
            // Rooms exist in the first two cases, so the command can refuse only because of the
            // view.
            if (view != "area plan without rooms") AddRooms();
            model.UiApp.ActiveUIDocument.ActiveView = view == "floor plan" ? model.FloorPlan1
                : view == "gross area plan" ? model.Add(d => ViewPlan.Create(d, model.Level1, ViewType.AreaPlan, AreaScheme.Create(d, "Gross", true)))
                : model.AreaPlan1;

            using (var dialogs = new Dialogs(DialogResult.OK))
            {
                CoreRunner.Run(model.UiApp, "CreateBoundariesAndAreas");
                Assert.Equal(new[] { message }, dialogs.Shown);
            }

            // A refused command leaves no areas and no area lines behind.
            Assert.Empty(All(BuiltInCategory.OST_Areas));
            Assert.Empty(All(BuiltInCategory.OST_AreaSchemeLines));
        }
    }
}
