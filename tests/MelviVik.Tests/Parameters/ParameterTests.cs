/*
 * Tests the parameter commands. SortMark numbers the elements of one category into a chosen or
 * newly created shared parameter, and CreateParameters binds a chosen shared definition to its
 * categories. Each test points the application at its own temporary shared parameter file, deleted
 * in Dispose, so the file's content can be checked. The Choose and NewParameter helpers answer the
 * dialogs in the order they are expected to open.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.UI;
using MelviVik.Revit.RAS.Classes;
using MelviVik.Tests.Support;
using Xunit;

namespace MelviVik.Tests.Parameters
{
    public class ParameterTests : IDisposable
    {
        readonly SampleModel model = new SampleModel();
        /// <summary>
        /// An empty temporary file, so new definitions are its only content.
        /// </summary>
        readonly string sharedFile = Path.GetTempFileName();

        public ParameterTests()
        {
            model.Doc.Application.SharedParametersFilename = sharedFile;
        }

        public void Dispose()
        {
            File.Delete(sharedFile);
        }

        /// <summary>Selects the grid's rows whose column holds the value and confirms.</summary>
        static Action<Form> Choose(string column, string value, string button = null)
        {
            return form =>
            {
                var grid = (DataGridView)form.Controls.Find("dataGrid", true).Single();
                // Cleared first so that only the matching rows end up selected.
                grid.ClearSelection();
                foreach (DataGridViewRow row in grid.Rows)
                {
                    // Every row whose cell text equals the value is selected.
                    row.Selected = row.Cells[column].Value.ToString() == value;
                }

                // Setting DialogResult on a modal form closes it with that result; when the dialog
                // confirms through a named button, that button is clicked instead.
                if (button == null) form.DialogResult = DialogResult.OK;
                else ((Button)form.Controls.Find(button, true).Single()).PerformClick();
            };
        }

        static Action<Form> NewParameter(string name)
        {
            return form =>
            {
                // The text box takes the new parameter's name before OK.
                form.Controls.Find("textBoxValue", true).Single().Text = name;
                ((Button)form.Controls.Find("buttonOK", true).Single()).PerformClick();
            };
        }

        Room Room(Level level, double x, double y)
        {
            return model.Add(d => d.Create.NewRoom(level, new UV(x, y)));
        }

        [Fact]
        public void SortMarkNumbersTheChosenCategoryIntoANewSharedParameterByLocation()
        {
            // Three rooms on the lower level and one on the upper, placed so that the expected
            // order can be traced by position.
            var low = Room(model.Level1, 10, 3);
            var upper = Room(model.Level2, 5, 5);
            var right = Room(model.Level1, 30, 12);
            var left = Room(model.Level1, 10, 12);
            var space = model.Add(d => d.Create.NewSpace(model.Level1, new UV(30, 7)));
            var createNew = "<Create new shared parameter>";

            // With nothing selected, the command first asks for a category, then for a parameter,
            // then for the new parameter's name.
            using (var dialogs = new Dialogs(Choose("Category", "Rooms"), Choose("ParameterName", createNew), NewParameter("Sort Number")))
            {
                Assert.Equal(Result.Succeeded, CoreRunner.Run(model.UiApp, "SortMark"));
                Assert.Equal(new[] { "Select Category", "Select Sort Mark Parameter", "Create Shared Parameter" }, dialogs.Shown);
            }

            // Numbering goes by level first, then by falling y, then by rising x. On the lower
            // level, left (10,12) and right (30,12) share the higher y and come before low (10,3).
            // The upper-level room comes last although its x is smallest.
            Assert.Equal(new[] { "1", "2", "3", "4" }, new[] { left, right, low, upper }.Select(r => r.LookupParameter("Sort Number").AsString()));
            Assert.True(left.LookupParameter("Sort Number").IsShared);
            Assert.Equal(GroupTypeId.IdentityData, left.LookupParameter("Sort Number").Definition.GetGroupTypeId());
            // Only the chosen category is numbered, so the space gets no value.
            Assert.Null(space.LookupParameter("Sort Number").AsString());
            // The shared file gains a SortMark group with id 1.
            Assert.Contains("GROUP\t1\tSortMark", File.ReadAllLines(sharedFile));
        }

        [Fact]
        public void SortMarkRefusesASelectionOfTwoCategories()
        {
            var room = Room(model.Level1, 10, 7);
            var space = model.Add(d => d.Create.NewSpace(model.Level1, new UV(30, 7)));
            model.Selection.SetElementIds(new[] { room.Id, space.Id });

            using (var dialogs = new Dialogs(DialogResult.OK))
            {
                // This command reports Failed for the mixed selection, where ModifyElements
                // reports Cancelled.
                Assert.Equal(Result.Failed, CoreRunner.Run(model.UiApp, "SortMark"));
                Assert.Equal(new[] { "Elements of more than one category are selected. Please select elements of one category." }, dialogs.Shown);
            }
        }

        [Fact]
        public void SortMarkWithAnEmptyNewParameterNameCreatesNothing()
        {
            var room = Room(model.Level1, 10, 7);
            model.Selection.SetElementIds(new[] { room.Id });

            // With a room preselected, the category dialog is skipped, so only two dialogs open.
            using (var dialogs = new Dialogs(Choose("ParameterName", "<Create new shared parameter>"), NewParameter("")))
            {
                Assert.Equal(Result.Succeeded, CoreRunner.Run(model.UiApp, "SortMark"));
                Assert.Equal(2, dialogs.Shown.Count);
            }

            // An empty name leaves both the bindings and the shared parameter file empty.
            Assert.True(model.Doc.ParameterBindings.IsEmpty);
            Assert.Empty(File.ReadAllLines(sharedFile));
        }

        [Fact]
        public void GeneralParameterBindsTheChosenDefinitionToItsCategories()
        {
            var room = Room(model.Level1, 10, 7);
            var space = model.Add(d => d.Create.NewSpace(model.Level1, new UV(30, 7)));
            // buttonCreate confirms this dialog instead of setting DialogResult.
            using (var dialogs = new Dialogs(Choose("Name", "Ceiling Height", "buttonCreate")))
            {
                Assert.Equal(Result.Succeeded, CoreRunner.Run(model.UiApp, "CreateParameters"));

                Assert.Equal(new[] { "Create Parameters" }, dialogs.Shown);
            }

            foreach (var element in new Element[] { room, space })
            {
                // Rooms and spaces both get the parameter.
                var parameter = element.LookupParameter("Ceiling Height");
                Assert.True(parameter.IsShared);
                Assert.Equal(SpecTypeId.Length, parameter.Definition.GetDataType());
                Assert.Equal(GroupTypeId.Dimensions, parameter.Definition.GetGroupTypeId());
            }

            // Definitions that were not chosen are not bound.
            Assert.Null(room.LookupParameter("Floor Finish"));
            var file = model.Doc.Application.OpenSharedParameterFile();
            // Only the chosen definition is written to the shared parameter file, under the group
            // "Rooms, Areas and Spaces".
            Assert.Equal(new[] { "Ceiling Height" }, file.Groups.get_Item("Rooms, Areas and Spaces").Definitions.Select(d => d.Name));
        }
    }
}
