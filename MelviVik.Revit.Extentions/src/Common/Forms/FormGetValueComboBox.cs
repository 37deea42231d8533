using System;
using System.Windows.Forms;
using Ac.Mui;

namespace MelviVik.Revit.Extentions.Common.Forms
{
    /// <summary>
    /// Asks the user for one value, with a choice from a list beside it.
    /// </summary>
    public class FormGetValueComboBox : Form
    {
        public ComboBox comboBoxValues;
        public Label labelValue;
        public TextBox textBoxValue;

        /// <summary>
        /// OK keeps the typed text in ReturnValue, as typed whatever valueType; the caller reads
        /// the list's choice from comboBoxValues.
        /// </summary>
        public FormGetValueComboBox(string caption, Type valueType)
        {
            Text = caption;
            StartPosition = FormStartPosition.CenterScreen;
            Height = 150;

            labelValue = new Label { Name = "labelValue", Dock = DockStyle.Top, Height = 20 };
            textBoxValue = new TextBox { Name = "textBoxValue", Dock = DockStyle.Top };
            comboBoxValues = new ComboBox { Name = "comboBoxValues", Dock = DockStyle.Top, DropDownStyle = ComboBoxStyle.DropDownList };
            var buttonOK = new Button { Name = "buttonOK", Text = Localization.GetString("buttonOK"), Dock = DockStyle.Right };
            var buttonCancel = new Button { Name = "buttonCancel", Text = Localization.GetString("buttonCancel"), DialogResult = DialogResult.Cancel, Dock = DockStyle.Right };
            buttonOK.Click += (s, e) =>
            {
                ReturnValue = textBoxValue.Text;
                DialogResult = DialogResult.OK;
            };

            var buttons = new Panel { Dock = DockStyle.Bottom, Height = 30 };
            buttons.Controls.Add(buttonOK);
            buttons.Controls.Add(buttonCancel);
            Controls.Add(buttons);
            Controls.Add(comboBoxValues);
            Controls.Add(textBoxValue);
            Controls.Add(labelValue);
            AcceptButton = buttonOK;
            CancelButton = buttonCancel;
        }

        public string ReturnValue { get; private set; }
    }
}
