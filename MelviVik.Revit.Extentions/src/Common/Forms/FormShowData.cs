using System;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Ac.Mui;

namespace MelviVik.Revit.Extentions.Common.Forms
{
    /// <summary>
    /// Shows a table of rows for the user to choose from; OK (or a double-click, where the caller
    /// handles ShowDataCellDoubleClick) confirms the selected rows.
    /// </summary>
    public class FormShowData : Form
    {
        public DataGridView dataGrid;

        public event DataGridViewCellEventHandler ShowDataCellDoubleClick;

        /// <summary>
        /// The three arrays give, column by column of the view, whether it shows, its width and its
        /// header; a column past an array's end keeps its default.
        /// </summary>
        public FormShowData(DataView dataView, string caption, DataGridViewSelectionMode selectionMode, bool[] columnsVisible, int[] columnWidths, string[] columnHeaders, double minimumWidth = 0d)
        {
            Text = caption;
            StartPosition = FormStartPosition.CenterScreen;
            MinimumSize = new Size((int)minimumWidth, 0);
            Size = new Size(Math.Max((int)minimumWidth, columnWidths.Sum() + 80), 400);

            dataGrid = new DataGridView
            {
                Name = "dataGrid", Dock = DockStyle.Fill, SelectionMode = selectionMode, ReadOnly = true,
                AllowUserToAddRows = false, AllowUserToDeleteRows = false, RowHeadersVisible = false,
            };
            dataGrid.CellDoubleClick += (s, e) => ShowDataCellDoubleClick?.Invoke(s, e);
            dataGrid.DataBindingComplete += (s, e) =>
            {
                for (var i = 0; i < dataGrid.Columns.Count; i++)
                {
                    if (i < columnsVisible.Length) dataGrid.Columns[i].Visible = columnsVisible[i];
                    if (i < columnWidths.Length) dataGrid.Columns[i].Width = columnWidths[i];
                    if (i < columnHeaders.Length) dataGrid.Columns[i].HeaderText = columnHeaders[i];
                }
            };

            var buttonOK = new Button { Name = "buttonOK", Text = Localization.GetString("buttonOK"), DialogResult = DialogResult.OK, Dock = DockStyle.Right };
            var buttonCancel = new Button { Name = "buttonCancel", Text = Localization.GetString("buttonCancel"), DialogResult = DialogResult.Cancel, Dock = DockStyle.Right };
            var buttons = new Panel { Dock = DockStyle.Bottom, Height = 30 };
            buttons.Controls.Add(buttonOK);
            buttons.Controls.Add(buttonCancel);
            Controls.Add(dataGrid);
            Controls.Add(buttons);
            AcceptButton = buttonOK;
            CancelButton = buttonCancel;

            dataGrid.DataSource = dataView;
        }
    }
}
