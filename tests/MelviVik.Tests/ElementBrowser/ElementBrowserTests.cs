/*
 * Tests the element-browser commands by running them through CoreRunner against a SampleModel and
 * answering each dialog from a Dialogs handler that works the form's controls found by name.
 * ModifyElements lists the elements of one category in a grid, lets the user pick one, and writes
 * edited cells back only when OK is clicked. The airflow commands fill each space's supply or
 * exhaust airflow from its other two airflows. Dialogs.Shown records which dialogs and messages
 * appeared, so each test checks the result code and the dialog sequence before reading values back
 * from the model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI;
using MelviVik.Tests.Support;
using Xunit;

namespace MelviVik.Tests.ElementBrowser
{
    public class ElementBrowserTests
    {
        /// <summary>
        /// Each test gets a fresh model, since xUnit creates a new instance of the class for each
        /// test.
        /// </summary>
        readonly SampleModel model = new SampleModel();

        /// <summary>
        /// Searches all nested controls; Single throws if the grid is missing or found twice, so a
        /// renamed control fails the test loudly.
        /// </summary>
        static DataGridView Grid(Form form)
        {
            return (DataGridView)form.Controls.Find("dataGridViewElements", true).Single();
        }

        static void Click(Form form, string button)
        {
            ((Button)form.Controls.Find(button, true).Single()).PerformClick();
        }

        /// <summary>Sets the cell of the element's row in the named column.</summary>
        static void Edit(Form form, Element element, string column, string text)
        {
            // Rows are matched by a Tag holding the element itself, so the grid must tag each row
            // with the element it shows.
            Grid(form).Rows.Cast<DataGridViewRow>().Single(r => r.Tag == element).Cells[column].Value = text;
        }

        static string Comments(Element element)
        {
            return element.get_Parameter(BuiltInParameter.ALL_MODEL_INSTANCE_COMMENTS).AsString();
        }

        static double Airflow(Space space, BuiltInParameter parameter)
        {
            return space.get_Parameter(parameter).AsDouble();
        }

        [Fact]
        public void ModifyElementsRoomListsAllRoomsThenThePickedOneAndWritesItsEditedValuesOnOk()
        {
            var room1 = model.Add(d => d.Create.NewRoom(model.Level1, new UV(10, 7)));
            var room2 = model.Add(d => d.Create.NewRoom(model.Level1, new UV(30, 7)));
            // The space sits at the same point as room1 but belongs to another category, so it
            // must stay out of a Rooms listing and stay untouched by the edit.
            var space = model.Add(d => d.Create.NewSpace(model.Level1, new UV(10, 7)));
            // The queued pick answers the command's pick prompt after buttonPick is clicked in the
            // first dialog.
            model.Selection.QueuePick(room2);
            var rows = new List<int>();

            Action<Form> editPicked = f =>
            {
                // The second dialog should list only the picked room.
                rows.Add(Grid(f).Rows.Count);
                Edit(f, room2, "Comments", "checked");
                // The typed 3048 is expected back as 10 internal units, a factor of 304.8 as
                // between millimetres and feet.
                Edit(f, room2, "Limit Offset", "3048");
                Click(f, "buttonOK");
            };

            using (var dialogs = new Dialogs((Action<Form>)(f =>
            {
                rows.Add(Grid(f).Rows.Count);
                Click(f, "buttonPick");
            }), editPicked))
            {
                Assert.Equal(Result.Succeeded, CoreRunner.Run(model.UiApp, "ModifyElements", (BuiltInCategory?)BuiltInCategory.OST_Rooms));
                Assert.Equal(new[] { "Modify Elements", "Modify Elements" }, dialogs.Shown);
            }

            // The first dialog shows two rows for the two rooms, and the second shows one row for
            // room2 after the pick.
            Assert.Equal(new[] { 2, 1 }, rows);
            Assert.Equal("checked", Comments(room2));
            Assert.Equal(10, room2.LimitOffset, 6);
            // The name column is not edited, so the default name stays.
            Assert.Equal("Room", room2.get_Parameter(BuiltInParameter.ROOM_NAME).AsString());
            Assert.Null(Comments(room1));
            // room1 was not edited and keeps its offset of 8.
            Assert.Equal(8, room1.LimitOffset, 6);
            Assert.Null(Comments(space));
        }

        [Theory]
        [InlineData(true, 1.5, 0.5)]
        [InlineData(false, 0, 1.7)]
        public void CalculateSpecifiedAirflowWritesEachSpacesAirBalance(bool supply, double expectedA, double expectedB)
        {
            // Supply mode fills supply from exhaust plus return: spaceA 1.0 + 0.5 = 1.5, spaceB
            // 0.2 + 0.3 = 0.5. Exhaust mode fills exhaust from supply minus return: spaceB 2.0 −
            // 0.3 = 1.7, while spaceA would give 0 − 0.5 = −0.5 and is expected as 0.
            var computed = supply ? BuiltInParameter.ROOM_DESIGN_SUPPLY_AIRFLOW_PARAM : BuiltInParameter.ROOM_DESIGN_EXHAUST_AIRFLOW_PARAM;
            Space NewSpace(double x, double supplied, double exhausted, double returned)
            {
                return model.Add(d =>
                {
                    var s = d.Create.NewSpace(model.Level1, new UV(x, 7));
                    s.get_Parameter(BuiltInParameter.ROOM_DESIGN_SUPPLY_AIRFLOW_PARAM).Set(supplied);
                    s.get_Parameter(BuiltInParameter.ROOM_DESIGN_EXHAUST_AIRFLOW_PARAM).Set(exhausted);
                    s.get_Parameter(BuiltInParameter.ROOM_DESIGN_RETURN_AIRFLOW_PARAM).Set(returned);
                    return s;
                });
            }

            var spaceA = NewSpace(10, 0, 1.0, 0.5);
            var spaceB = NewSpace(30, 2.0, 0.2, 0.3);
            List<string> columns = null;

            using (var dialogs = new Dialogs((Action<Form>)(f =>
            {
                columns = Grid(f).Columns.Cast<DataGridViewColumn>().Select(c => c.Name).ToList();
                Click(f, "buttonOK");
            })))
            {
                var method = supply ? "CalculateSpecifiedSupplyAirflow" : "CalculateSpecifiedExhaustAirflow";
                Assert.Equal(Result.Succeeded, CoreRunner.Run(model.UiApp, method));
                Assert.Equal(supply ? "Calculate Specified Supply Airflow" : "Calculate Specified Exhaust Airflow", dialogs.Shown.Single());
            }

            // The grid starts with the space's name, number, area and volume and ends with the
            // column for the parameter being computed.
            Assert.Equal(new[] { "Name", "Number", "Area", "Volume" }, columns.Take(4));
            Assert.Equal(spaceA.get_Parameter(computed).Definition.Name, columns.Last());
            Assert.Equal(expectedA, Airflow(spaceA, computed), 9);
            Assert.Equal(expectedB, Airflow(spaceB, computed), 9);
            // Return airflow is only read, never written.
            Assert.Equal(0.5, Airflow(spaceA, BuiltInParameter.ROOM_DESIGN_RETURN_AIRFLOW_PARAM), 9);
            var input = supply ? BuiltInParameter.ROOM_DESIGN_EXHAUST_AIRFLOW_PARAM : BuiltInParameter.ROOM_DESIGN_SUPPLY_AIRFLOW_PARAM;
            // The other airflow is an input and keeps its value.
            Assert.Equal(supply ? 0.2 : 2.0, Airflow(spaceB, input), 9);
        }

        [Fact]
        public void SelectionOfTwoCategoriesIsRefusedWithItsMessage()
        {
            var room = model.Add(d => d.Create.NewRoom(model.Level1, new UV(10, 7)));
            var space = model.Add(d => d.Create.NewSpace(model.Level1, new UV(10, 7)));
            // A preselection of one room and one space mixes two categories.
            model.Selection.SetElementIds(new List<ElementId> { room.Id, space.Id });

            using (var dialogs = new Dialogs(DialogResult.OK))
            {
                // A null category makes the command take its category from the selection, which
                // fails here, so the refusal message is the only dialog.
                Assert.Equal(Result.Cancelled, CoreRunner.Run(model.UiApp, "ModifyElements", (BuiltInCategory?)null));
                Assert.Equal(new[] { "Elements of more than one category are selected. Please select elements of one category." }, dialogs.Shown);
            }
        }

        [Fact]
        public void AirflowWithNoSpacesShowsItsMessage()
        {
            // The model holds a room but no space, so the airflow command stops before any grid
            // opens.
            model.Add(d => d.Create.NewRoom(model.Level1, new UV(10, 7)));

            using (var dialogs = new Dialogs(DialogResult.OK))
            {
                Assert.Equal(Result.Cancelled, CoreRunner.Run(model.UiApp, "CalculateSpecifiedExhaustAirflow"));
                Assert.Equal(new[] { "There are no spaces in the project." }, dialogs.Shown);
            }
        }

        [Fact]
        public void CancelWritesNothing()
        {
            var space = model.Add(d => d.Create.NewSpace(model.Level1, new UV(10, 7)));

            using (new Dialogs((Action<Form>)(f =>
            {
                Edit(f, space, "Comments", "checked");
                // Cancel must discard the edit already typed into the grid.
                Click(f, "buttonCancel");
            })))
            {
                Assert.Equal(Result.Cancelled, CoreRunner.Run(model.UiApp, "ModifyElements", (BuiltInCategory?)BuiltInCategory.OST_MEPSpaces));
            }

            Assert.Null(Comments(space));
        }
    }
}
