using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Ac.Mui;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using MelviVik.Revit.Extentions.Common.Controls.SortMarkClasses;
using MelviVik.Revit.Extentions.Utilities;

namespace MelviVik.Revit.Extentions.Common.Controls.DataReader
{
    /// <summary>
    /// Lists the library's parameter definitions; the chosen ones become shared parameters.
    /// </summary>
    public class GeneralParameterCreatorForm : Form
    {
        /// <summary>
        /// The definitions file read when no file is given: tab-separated, a header line, then one
        /// definition a line with its name, data type and group (as the host labels them) and the
        /// names of its categories separated by commas.
        /// </summary>
        public const string DefinitionsFileName = "GeneralParameters.txt";

        const string sharedParametersFile = "SharedParameters.txt";

        static readonly ForgeTypeId[] dataTypes =
        {
            SpecTypeId.String.Text, SpecTypeId.Length, SpecTypeId.Area, SpecTypeId.Volume, SpecTypeId.Number, SpecTypeId.Int.Integer, SpecTypeId.Boolean.YesNo,
        };

        readonly UIApplication uiApp;

        public DataGridView dataGrid;

        /// <summary>The group of the shared parameter file that the parameters are created in.</summary>
        public string SharedParametersGroupName;

        /// <summary>Kept for the callers of the data reader; this form has no buttons to disable.</summary>
        public bool DisableButtons;

        /// <summary>Kept for the callers of the data reader; this form has no fields to configure.</summary>
        public bool InsertOnlyYellowFieldsToConfigure;

        /// <summary>
        /// Lists the definitions of the file in the folder (DefinitionsFileName when file is empty);
        /// a and b are not read.
        /// </summary>
        public GeneralParameterCreatorForm(UIApplication uiApp, string title, string initialDirectory, string file, bool a, bool b)
        {
            this.uiApp = uiApp;
            Text = title;
            StartPosition = FormStartPosition.CenterScreen;
            Size = new System.Drawing.Size(600, 400);

            var table = new DataTable();
            var lines = File.ReadAllLines(Path.Combine(initialDirectory, string.IsNullOrEmpty(file) ? DefinitionsFileName : file));
            foreach (var header in lines[0].Split('\t'))
            {
                table.Columns.Add(header);
            }

            foreach (var line in lines.Skip(1).Where(l => l.Trim().Length > 0))
            {
                table.Rows.Add(line.Split('\t'));
            }

            dataGrid = new DataGridView
            {
                Name = "dataGrid", Dock = DockStyle.Fill, SelectionMode = DataGridViewSelectionMode.FullRowSelect, ReadOnly = true,
                AllowUserToAddRows = false, AllowUserToDeleteRows = false, RowHeadersVisible = false, DataSource = table,
            };
            var buttonCreate = new Button { Name = "buttonCreate", Text = Localization.GetString("buttonCreate"), Dock = DockStyle.Right };
            var buttonCancel = new Button { Name = "buttonCancel", Text = Localization.GetString("buttonCancel"), DialogResult = DialogResult.Cancel, Dock = DockStyle.Right };
            buttonCreate.Click += (s, e) => CreateSelected();
            var buttons = new Panel { Dock = DockStyle.Bottom, Height = 30 };
            buttons.Controls.Add(buttonCreate);
            buttons.Controls.Add(buttonCancel);
            Controls.Add(dataGrid);
            Controls.Add(buttons);
            CancelButton = buttonCancel;
        }

        /// <summary>
        /// Creates the selected definitions as shared parameters bound to the instances of their
        /// categories (a parameter bound already keeps its binding) and closes with OK.
        /// </summary>
        void CreateSelected()
        {
            var doc = uiApp.ActiveUIDocument.Document;
            var groups = InstaceTextParametersGetter.GetArchitecturalParametersGroup();
            var definitions = new Dictionary<string, SharedParameters.Definition>();
            foreach (DataGridViewRow row in dataGrid.SelectedRows)
            {
                var cells = ((DataRowView)row.DataBoundItem).Row.ItemArray.Select(c => c.ToString()).ToArray();
                var categories = new CategorySet();
                foreach (var name in cells[3].Split(','))
                {
                    categories.Insert(doc.Settings.Categories[name.Trim()]);
                }

                definitions[cells[0]] = new SharedParameters.Definition(cells[0], dataTypes.First(t => LabelUtils.GetLabelForSpec(t) == cells[1]),
                    categories, groups.First(g => LabelUtils.GetLabelForGroup(g) == cells[2]), true, false);
            }

            SharedParameters.CreateSharedParametersNew(doc, sharedParametersFile, SharedParametersGroupName, definitions, false, true, false, false, false, false);
            DialogResult = DialogResult.OK;
        }
    }
}
