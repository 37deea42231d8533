using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using MelviVik.Global;
using MelviVik.Revit.Extentions.Utilities;
using MelviVik.Utilities.AppDomainUtils;
using Form = System.Windows.Forms.Form;

namespace MelviVik.Revit.Extentions.Common.Controls.DataReader
{
    /// <summary>
    /// Reads a tab-separated data file into a table and writes its rows to the matching elements.
    /// </summary>
    public class DataReaderForm : Form
    {
        public DataReader dataReader = new DataReader();
        public bool DisableButtons;
        public string SharedParametersGroupName { get { return dataReader.SharedParametersGroupName; } set { dataReader.SharedParametersGroupName = value; } }
        public FormExitCodes ExitCode;
        public TextBox textBoxFile = new TextBox { Name = "textBoxFile", Dock = DockStyle.Top };
        public DataGridView dataGridView = new DataGridView { Name = "dataGridView", Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false, SelectionMode = DataGridViewSelectionMode.FullRowSelect };
        public Button buttonInsert = new Button { Name = "buttonInsert", Text = Ac.Mui.Localization.GetString("buttonInsert") };
        public Button buttonOK = new Button { Name = "buttonOK", Text = Ac.Mui.Localization.GetString("buttonOK") };

        protected readonly UIApplication uiApp;
        readonly string initialDirectory;
        readonly string file;

        /// <summary>
        /// The row chosen when Insert was pressed.
        /// </summary>
        public DataRow SelectedRow;

        /// <summary>
        /// The reader of any data file: the user opens a file and OK writes its rows to the elements.
        /// </summary>
        public DataReaderForm(UIApplication uiApp, string title)
            : this(uiApp, title, string.Empty, string.Empty, string.Empty, string.Empty, false, false)
        {
            buttonInsert.Visible = false;
            var buttonOpen = new Button { Name = "buttonOpen", Text = "...", Dock = DockStyle.Right };
            buttonOpen.Click += (s, e) =>
            {
                using (var dialog = new OpenFileDialog { Filter = "*.txt|*.txt" })
                {
                    if (dialog.ShowDialog() == DialogResult.OK) textBoxFile.Text = dialog.FileName;
                }
            };
            textBoxFile.Controls.Add(buttonOpen);
            textBoxFile.TextChanged += (s, e) =>
            {
                if (File.Exists(textBoxFile.Text)) ReadFile(textBoxFile.Text);
            };
            buttonOK.Click += (s, e) => dataReader.WriteToElements(uiApp.ActiveUIDocument.Document);
        }

        /// <summary>
        /// The reader over one file of the library, whose chosen row Insert hands to the caller.
        /// </summary>
        public DataReaderForm(UIApplication uiApp, string title, string initialDirectory, string file, string configurationTitle, string configurationFile, bool a, bool b)
        {
            this.uiApp = uiApp;
            this.initialDirectory = initialDirectory;
            this.file = file;
            Text = title;
            Width = 700;
            Height = 400;
            textBoxFile.ReadOnly = !string.IsNullOrEmpty(file);
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 35, FlowDirection = FlowDirection.RightToLeft };
            var buttonCancel = new Button { Name = "buttonCancel", Text = Ac.Mui.Localization.GetString("buttonCancel"), DialogResult = DialogResult.Cancel };
            buttonOK.DialogResult = DialogResult.OK;
            buttonInsert.Click += (s, e) =>
            {
                if (dataGridView.CurrentRow == null) return;
                SelectedRow = (DataRow)dataGridView.CurrentRow.Tag;
                ExitCode = FormExitCodes.Modify2;
                DialogResult = DialogResult.Yes;
            };
            buttons.Controls.AddRange(new Control[] { buttonCancel, buttonOK, buttonInsert });
            Controls.AddRange(new Control[] { dataGridView, textBoxFile, buttons });
            if (!string.IsNullOrEmpty(file))
            {
                InvokeDataTableInitializationForInitialFileInDataReader();
            }
        }

        /// <summary>
        /// Reads the file given at construction.
        /// </summary>
        public void InvokeDataTableInitializationForInitialFileInDataReader()
        {
            ReadFile(Path.Combine(initialDirectory, file));
        }

        void ReadFile(string path)
        {
            textBoxFile.Text = path;
            dataReader.Read(path);
            dataGridView.Columns.Clear();
            foreach (DataColumn column in dataReader.dataTable.Columns)
            {
                dataGridView.Columns.Add(column.ColumnName, column.ColumnName);
            }
            foreach (DataRow row in dataReader.dataTable.Rows)
            {
                dataGridView.Rows[dataGridView.Rows.Add(row.ItemArray)].Tag = row;
            }
        }
    }

    /// <summary>
    /// The data file read into a table.
    /// </summary>
    public class DataReader
    {
        static readonly Dictionary<string, ForgeTypeId> ParameterGroups = new Dictionary<string, ForgeTypeId>
        {
            ["pg_identity_data"] = GroupTypeId.IdentityData, ["pg_data"] = GroupTypeId.Data, ["pg_text"] = GroupTypeId.Text, ["pg_general"] = GroupTypeId.General,
            ["pg_mechanical"] = GroupTypeId.Mechanical, ["pg_mechanical_airflow"] = GroupTypeId.MechanicalAirflow, ["pg_mechanical_loads"] = GroupTypeId.MechanicalLoads,
        };

        public DataTable dataTable = new DataTable();
        public string FileName;
        public string SharedParametersGroupName = ConfigAppDomain.GetComponentName();
        bool bound;

        /// <summary>
        /// Reads a tab-separated file: the first line names the parameters, each further line is a row.
        /// </summary>
        public void Read(string path)
        {
            FileName = path;
            bound = false;
            dataTable = new DataTable();
            var lines = File.ReadAllLines(path).Where(l => l.Trim().Length > 0).ToList();
            foreach (var name in lines[0].Split('\t'))
            {
                dataTable.Columns.Add(name.Trim());
            }
            foreach (var line in lines.Skip(1))
            {
                dataTable.Rows.Add(line.Split('\t').Take(dataTable.Columns.Count).ToArray());
            }
        }

        /// <summary>
        /// Writes each row to the elements of the file's category (named in the file name, e.g.
        /// ".OST_Rooms.") whose first-column parameter has the row's first value; a row that matches
        /// none is passed over. Returns how many elements were written.
        /// </summary>
        public int WriteToElements(Document doc)
        {
            var elements = CategoryElements(doc);
            if (elements == null) return 0;
            var key = dataTable.Columns[0].ColumnName;
            var written = 0;
            foreach (DataRow row in dataTable.Rows)
            {
                foreach (var element in elements.Where(e => ValueText(e.LookupParameter(key)) == row[0] as string))
                {
                    SetValues(element, row);
                    written++;
                }
            }
            return written;
        }

        /// <summary>
        /// The elements of the category that the file name names (e.g. ".OST_Rooms."); null when it names none.
        /// </summary>
        IList<Element> CategoryElements(Document doc)
        {
            var categoryName = Path.GetFileNameWithoutExtension(FileName ?? string.Empty).Split('.').FirstOrDefault(p => p.StartsWith("OST_"));
            BuiltInCategory category;
            if (categoryName == null || !Enum.TryParse(categoryName, out category)) return null;
            return new FilteredElementCollector(doc).OfCategory(category).WhereElementIsNotElementType().ToElements();
        }

        /// <summary>
        /// Once per file read: the first columns, as many as the file name's "PN_n" says, that no element of
        /// the file's category has become shared parameters of the group SharedParametersGroupName, bound to
        /// that category in the file name's parameter group ("pg_..."), a column bound to other categories
        /// already keeping them; number parameters where the column holds numbers only, else text.
        /// </summary>
        void BindMissingParameters(Document doc)
        {
            if (bound) return;
            var parts = Path.GetFileNameWithoutExtension(FileName ?? string.Empty).Split('.');
            var elements = CategoryElements(doc);
            int count;
            if (elements == null || elements.Count == 0 || !int.TryParse(parts.FirstOrDefault(p => p.StartsWith("PN_"))?.Substring(3), out count)) return;
            bound = true;
            ForgeTypeId group;
            ParameterGroups.TryGetValue(parts.FirstOrDefault(p => p.StartsWith("pg_")) ?? string.Empty, out group);
            var categories = new CategorySet();
            categories.Insert(elements[0].Category);
            var definitions = dataTable.Columns.Cast<DataColumn>().Take(count).Where(c => elements.All(e => e.LookupParameter(c.ColumnName) == null)).ToDictionary(c => c.ColumnName,
                c => new SharedParameters.Definition(c.ColumnName, dataTable.Rows.Cast<DataRow>().All(r => double.TryParse(r[c] as string, NumberStyles.Float, CultureInfo.InvariantCulture, out _)) ? SpecTypeId.Number : SpecTypeId.String.Text,
                    categories, group ?? new ForgeTypeId(), true, false));
            if (definitions.Count > 0) SharedParameters.CreateSharedParametersNew(doc, "SharedParameters.txt", SharedParametersGroupName, definitions, true, true, false, false, false, false);
        }

        static string ValueText(Parameter parameter)
        {
            return parameter == null ? null : parameter.AsString() ?? parameter.AsValueString();
        }

        /// <summary>
        /// Writes the row's non-empty values to the element's writable parameters of the column names,
        /// after binding the file's missing parameters.
        /// </summary>
        public void SetValues(Element element, DataRow row)
        {
            BindMissingParameters(element.Document);
            foreach (DataColumn column in row.Table.Columns)
            {
                SetValue(element.LookupParameter(column.ColumnName), row[column] as string);
            }
        }

        /// <summary>
        /// Sets a text, number or integer parameter from its text; anything else is left.
        /// </summary>
        public static void SetValue(Parameter parameter, string value)
        {
            if (parameter == null || parameter.IsReadOnly || string.IsNullOrEmpty(value)) return;
            double number;
            switch (parameter.StorageType)
            {
                case StorageType.String: parameter.Set(value); break;
                case StorageType.Double:
                    if (double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number)) parameter.Set(number);
                    break;
                case StorageType.Integer:
                    if (double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number)) parameter.Set((int)number);
                    break;
            }
        }
    }
}
