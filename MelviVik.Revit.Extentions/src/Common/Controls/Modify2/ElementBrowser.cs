using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using MelviVik.ElementUtils;
using MelviVik.Revit.Extentions.Common.Controls.Modify2.Controllers;

namespace MelviVik.Revit.Extentions.Common.Controls.Modify2
{
    /// <summary>
    /// The grid inside the browser: one row per element of the categories (the selected ones, else
    /// all of them in the document), one column per parameter; a cell holds the parameter itself in
    /// its Tag.
    /// </summary>
    public class ElementBrowser : UserControl
    {
        public Label labelNumberOfRows;

        /// <summary>
        /// Whether the caller asks for a menu item creating shared parameters; this browser offers none.
        /// </summary>
        public bool IncludeSharedParametersCreationMenuItem;

        internal UIDocument UiDocument;
        internal HashSet<int> CategoryIds;
        internal List<string> Columns;
        internal Modify2CommonCommandsForAreas Controller;

        readonly DataGridView grid;
        readonly bool readOnly;
        string rowsCaption;

        public ElementBrowser(bool readOnly)
        {
            this.readOnly = readOnly;
            grid = new DataGridView { Name = "dataGridViewElements", Dock = DockStyle.Fill, AllowUserToAddRows = false, AllowUserToDeleteRows = false, SelectionMode = DataGridViewSelectionMode.FullRowSelect };
            labelNumberOfRows = new Label { Name = "labelNumberOfRows", Dock = DockStyle.Bottom, AutoSize = true };
            Controls.Add(grid);
            Controls.Add(labelNumberOfRows);
        }

        /// <summary>
        /// Reads the rows anew from the document; with keepSelection the rows of the elements that
        /// were selected stay selected.
        /// </summary>
        public void RefreshAllData(bool keepSelection)
        {
            var selectedIds = keepSelection ? new HashSet<int>(GetSelectedElements().Select(e => e.Id.IntegerValue)) : new HashSet<int>();
            var elements = GetElements();
            var names = Columns ?? elements.SelectMany(e => e.Parameters.Select(p => p.Definition.Name)).Distinct().ToList();
            grid.Rows.Clear();
            grid.Columns.Clear();
            foreach (var name in names)
            {
                grid.Columns.Add(name, name);
            }

            foreach (var element in elements)
            {
                var row = grid.Rows[grid.Rows.Add()];
                row.Tag = element;
                for (var i = 0; i < names.Count; i++)
                {
                    var parameter = element.LookupParameter(names[i]);
                    var cell = row.Cells[i];
                    cell.Tag = parameter;
                    cell.Value = parameter == null ? string.Empty : Controller.GetValueString(element, parameter);
                    cell.ReadOnly = readOnly || parameter == null || !Controller.IsEditable(parameter);
                }

                row.Selected = selectedIds.Contains(element.Id.IntegerValue);
            }

            rowsCaption = rowsCaption ?? labelNumberOfRows.Text;
            labelNumberOfRows.Text = rowsCaption + " " + elements.Count;
        }

        public List<Element> GetSelectedElements()
        {
            return grid.SelectedRows.Cast<DataGridViewRow>().Select(r => (Element)r.Tag).ToList();
        }

        /// <summary>
        /// Hands each row's editable cells whose text differs from the parameter's to the controller.
        /// </summary>
        internal void WriteEditedValues()
        {
            grid.EndEdit();
            foreach (DataGridViewRow row in grid.Rows)
            {
                var edited = new Dictionary<Parameter, string>();
                foreach (DataGridViewCell cell in row.Cells)
                {
                    var parameter = cell.Tag as Parameter;
                    var text = cell.Value?.ToString() ?? string.Empty;
                    if (!cell.ReadOnly && text != (parameter.AsValueString() ?? string.Empty))
                    {
                        edited[parameter] = text;
                    }
                }

                Controller.WriteValues((Element)row.Tag, edited);
            }
        }

        List<Element> GetElements()
        {
            var selected = SelectionUtils.GetSelectionElements(UiDocument).Where(InCategories).ToList();
            return selected.Count > 0 ? selected : new FilteredElementCollector(UiDocument.Document).WhereElementIsNotElementType().Where(InCategories).ToList();
        }

        bool InCategories(Element element)
        {
            return element.Category != null && CategoryIds.Contains(element.Category.Id.IntegerValue);
        }
    }
}
