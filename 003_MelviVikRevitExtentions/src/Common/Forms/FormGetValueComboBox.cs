using System;
using System.Windows.Forms;

namespace MelviVik.Revit.Extentions.Common.Forms
{
    /// <summary>
    /// Asks the user for one value, with a choice from a list beside it.
    /// </summary>
    public class FormGetValueComboBox : Form
    {
        public ComboBox comboBoxValues;
        public Label labelValue;

        public FormGetValueComboBox(string caption, Type valueType)
        {
            throw new NotImplementedException("SortMark: FormGetValueComboBox");
        }

        public string ReturnValue { get; private set; }
    }
}
