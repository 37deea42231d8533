using System;
using System.Data;
using System.Windows.Forms;

namespace MelviVik.Revit.Extentions.Common.Forms
{
    /// <summary>
    /// Shows a table of rows for the user to choose from.
    /// </summary>
    public class FormShowData : Form
    {
        public DataGridView dataGrid;

        public event DataGridViewCellEventHandler ShowDataCellDoubleClick;

        public FormShowData(DataView dataView, string caption, DataGridViewSelectionMode selectionMode, bool[] columnsVisible, int[] columnWidths, string[] columnHeaders, double minimumWidth = 0d)
        {
            throw new NotImplementedException("SortMark: FormShowData");
        }
    }
}
