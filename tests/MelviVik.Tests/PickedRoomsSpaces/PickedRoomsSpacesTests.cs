/*
 * Tests the commands that act on picked rooms and spaces: copying a room or space to picked
 * points, dividing a space that spans levels into one space per level, matching properties from
 * one element to another, and recording a cut between a wall and a family instance. Picks and
 * points are queued on model.Selection beforehand and consumed in order. Dialog answers are given
 * as DialogResult values in the order the messages appear. Named gives a room or space a name and
 * comments, so copies can be traced back to their source.
 */
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI;
using MelviVik.Tests.Support;
using Xunit;

namespace MelviVik.Tests.PickedRoomsSpaces
{
    public class PickedRoomsSpacesTests
    {
        readonly SampleModel model = new SampleModel();

        T Named<T>(T element, string name, string comments) where T : SpatialElement
        {
            element.get_Parameter(BuiltInParameter.ROOM_NAME).Set(name);
            element.get_Parameter(BuiltInParameter.ALL_MODEL_INSTANCE_COMMENTS).Set(comments);
            return element;
        }

        static string Value(Element element, BuiltInParameter parameter)
        {
            return element.get_Parameter(parameter).AsString();
        }

        /// <summary>
        /// Both categories run through the same command, chosen by the category argument.
        /// </summary>
        [Theory]
        [InlineData(BuiltInCategory.OST_Rooms)]
        [InlineData(BuiltInCategory.OST_MEPSpaces)]
        public void CopyElementPlacesACopyWithTheSourceValuesAtEachFreePoint(BuiltInCategory bic)
        {
            var source = model.Add(d => Named(bic == BuiltInCategory.OST_Rooms
                ? (SpatialElement)d.Create.NewRoom(model.Level1, new UV(10, 7))
                : d.Create.NewSpace(model.Level1, new UV(10, 7)), "Office", "north"));
            model.Selection.QueuePick(source);
            model.Selection.QueuePoint(new XYZ(30, 7, 0));
            // Two points are given, yet exactly one copy is expected below, so the point at (12,
            // 5) next to the source yields none; Single fails if two copies were made.
            model.Selection.QueuePoint(new XYZ(12, 5, 0));

            using (var dialogs = new Dialogs(DialogResult.OK, DialogResult.Yes))
            {
                Assert.Equal(Result.Succeeded, CoreRunner.Run(model.UiApp, "CopyElement", (BuiltInCategory?)bic));
                // The command asks for confirmation last, and Yes keeps the copy.
                Assert.Equal("Apply the changes?", dialogs.Shown.Last());
            }

            var copy = new FilteredElementCollector(model.Doc).OfCategory(bic).Cast<SpatialElement>().Single(e => e.Id != source.Id);
            // The copy has the source's class, level, phase, name and comments; the area of 300 is
            // that of the place at (30, 7).
            Assert.Equal(source.GetType(), copy.GetType());
            Assert.Equal(300, copy.Area, 6);
            Assert.Equal(model.Level1.Id, copy.LevelId);
            Assert.Equal(source.CreatedPhaseId, copy.CreatedPhaseId);
            Assert.Equal("Office", Value(copy, BuiltInParameter.ROOM_NAME));
            Assert.Equal("north", Value(copy, BuiltInParameter.ALL_MODEL_INSTANCE_COMMENTS));
        }

        [Fact]
        public void DivideSpaceMakesOneSpacePerLevelWithTheOriginalValues()
        {
            var space = model.Add(d => Named(d.Create.NewSpace(model.Level1, new UV(10, 7)), "Shaft", "duct"));
            // Each property change is a separate model.Add.
            model.Add(d => space.UpperLimit = model.Level2);
            model.Add(d => space.LimitOffset = 4);
            // The space is preselected, so no pick prompt is needed.
            model.Selection.SetElementIds(new[] { space.Id });

            using (var dialogs = new Dialogs(DialogResult.OK))
            {
                Assert.Equal(Result.Succeeded, CoreRunner.Run(model.UiApp, "DivideSpace"));
                // There is one level above the base level, so one new space is made.
                Assert.Equal(new[] { "1 spaces were inserted by dividing 1 spaces. Keep them?" }, dialogs.Shown);
            }

            var upper = new FilteredElementCollector(model.Doc).OfCategory(BuiltInCategory.OST_MEPSpaces).Cast<Space>().Single(s => s.Id != space.Id);
            Assert.Equal(model.Level2.Id, space.UpperLimit.Id);
            // The original is cut back to its own level: it keeps Level2 as upper limit with
            // offset 0, while the new space on Level2 takes over the original offset of 4.
            Assert.Equal(0, space.LimitOffset);
            Assert.Equal(model.Level2.Id, upper.LevelId);
            Assert.Equal(model.Level2.Id, upper.UpperLimit.Id);
            Assert.Equal(4, upper.LimitOffset);
            Assert.Equal(300, upper.Area, 6);
            Assert.Equal("Shaft", Value(upper, BuiltInParameter.ROOM_NAME));
            Assert.Equal("duct", Value(upper, BuiltInParameter.ALL_MODEL_INSTANCE_COMMENTS));
        }

        [Fact]
        public void DivideSpaceDropsASpaceWithoutUpperLimitAsksAgainAndDecliningRollsBack()
        {
            // flat is given no upper limit on another level; tall reaches Level2.
            var flat = model.Add(d => d.Create.NewSpace(model.Level1, new UV(30, 7)));
            var tall = model.Add(d => d.Create.NewSpace(model.Level1, new UV(10, 7)));
            model.Add(d => tall.UpperLimit = model.Level2);
            // Only flat is preselected, so the command must ask for another space.
            model.Selection.SetElementIds(new[] { flat.Id });
            model.Selection.QueuePick(tall);

            // OK answers the question to pick again, OK the pick prompt, and Cancel the keep
            // question.
            using (var dialogs = new Dialogs(DialogResult.OK, DialogResult.OK, DialogResult.Cancel))
            {
                Assert.Equal(Result.Cancelled, CoreRunner.Run(model.UiApp, "DivideSpace"));
                Assert.Equal(new[]
                {
                    "The selected spaces have no upper limit on another level. Pick another space?",
                    "Please pick a space.",
                    "1 spaces were inserted by dividing 1 spaces. Keep them?",
                }, dialogs.Shown);
            }

            // Declining rolls the division back: no third space exists, and tall keeps its upper
            // limit and its offset of 8.
            Assert.Equal(2, new FilteredElementCollector(model.Doc).OfCategory(BuiltInCategory.OST_MEPSpaces).GetElementCount());
            Assert.Equal(model.Level2.Id, tall.UpperLimit.Id);
            Assert.Equal(8, tall.LimitOffset);
        }

        [Fact]
        public void MatchPropertiesCopiesTheSourceValuesButNotTheNumber()
        {
            var source = model.Add(d => Named(d.Create.NewSpace(model.Level1, new UV(10, 7)), "Lab", "fume hood"));
            // A design airflow is set to check that values beyond name and comments are copied
            // too.
            model.Add(d => source.get_Parameter(BuiltInParameter.ROOM_DESIGN_SUPPLY_AIRFLOW_PARAM).Set(2.5));
            var target = model.Add(d => d.Create.NewSpace(model.Level1, new UV(30, 7)));
            model.Selection.QueuePick(source);
            model.Selection.QueuePick(target);

            // Two OK answers go to the pick prompts, then Yes to apply.
            using (new Dialogs(DialogResult.OK, DialogResult.OK, DialogResult.Yes))
            {
                Assert.Equal(Result.Succeeded, CoreRunner.Run(model.UiApp, "MatchProperties", (BuiltInCategory?)BuiltInCategory.OST_MEPSpaces));
            }

            Assert.Equal("Lab", Value(target, BuiltInParameter.ROOM_NAME));
            Assert.Equal("fume hood", Value(target, BuiltInParameter.ALL_MODEL_INSTANCE_COMMENTS));
            Assert.Equal(2.5, target.get_Parameter(BuiltInParameter.ROOM_DESIGN_SUPPLY_AIRFLOW_PARAM).AsDouble());
            // The target keeps its own number "2", because numbers are not copied.
            Assert.Equal("2", target.Number);
        }

        [Fact]
        public void MatchPropertiesRoomRefusesAPickedSpaceWithItsMessage()
        {
            var room = model.Add(d => Named(d.Create.NewRoom(model.Level1, new UV(10, 7)), "Office", "north"));
            var space = model.Add(d => d.Create.NewSpace(model.Level1, new UV(30, 7)));
            model.Selection.QueuePick(room);
            model.Selection.QueuePick(space);

            using (var dialogs = new Dialogs(DialogResult.OK, DialogResult.OK, DialogResult.OK))
            {
                // In room mode a picked space is refused, the command cancels, and the space keeps
                // its default name.
                Assert.Equal(Result.Cancelled, CoreRunner.Run(model.UiApp, "MatchProperties", (BuiltInCategory?)BuiltInCategory.OST_Rooms));
                Assert.Equal("Please select only rooms.", dialogs.Shown.Last());
            }

            Assert.Equal("Space", Value(space, BuiltInParameter.ROOM_NAME));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void SolidSolidCutRecordsTheCutOrElseTheVoidCut(bool cutTheOtherWayRound)
        {
            var wall = new FilteredElementCollector(model.Doc).OfClass(typeof(Wall)).FirstElement();
            var symbol = model.Add(d => FamilySymbol.Create(d, BuiltInCategory.OST_GenericModel, "Opening", "Void", true));
            var instance = model.Add(d => d.AddInstance(symbol, model.Level1, new XYZ(0, 5, 0)));
            if (cutTheOtherWayRound)
            {
                // In this case the instance is already cut by the wall, the reverse of the cut the
                // command adds.
                model.Add(d => { SolidSolidCutUtils.AddCutBetweenSolids(d, instance, wall); return 0; });
            }

            // The wall is picked first, then the instance.
            model.Selection.QueuePick(wall);
            model.Selection.QueuePick(instance);

            Assert.Equal(Result.Succeeded, CoreRunner.Run(model.UiApp, "SolidSolidCut"));

            // Without the earlier cut, the instance becomes one of the wall's cutting solids; with
            // it, the command records a void cut of the wall by the instance instead.
            Assert.Equal(!cutTheOtherWayRound, SolidSolidCutUtils.GetCuttingSolids(wall).Contains(instance.Id));
            Assert.Equal(cutTheOtherWayRound, InstanceVoidCutUtils.GetCuttingVoidInstances(wall).Contains(instance.Id));
        }
    }
}
