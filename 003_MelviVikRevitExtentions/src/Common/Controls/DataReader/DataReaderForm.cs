using System;
using System.Data;
using System.Windows.Forms;
using Autodesk.Revit.UI;
using MelviVik.Global;

namespace MelviVik.Revit.Extentions.Common.Controls.DataReader
{
    /// <summary>
    /// Reads a tab-separated data file into a table and writes its rows to the matching elements.
    /// </summary>
    public class DataReaderForm : Form
    {
        public DataReader dataReader;
        public bool DisableButtons;
        public string SharedParametersGroupName;
        public FormExitCodes ExitCode;

        public DataReaderForm(UIApplication uiApp, string title)
        {
            throw new NotImplementedException("DataReader: DataReaderForm");
        }

        public DataReaderForm(UIApplication uiApp, string title, string initialDirectory, string file, string configurationTitle, string configurationFile, bool a, bool b)
        {
            throw new NotImplementedException("DataReader: DataReaderForm");
        }

        public void InvokeDataTableInitializationForInitialFileInDataReader()
        {
            throw new NotImplementedException("DataReader: DataReaderForm");
        }
    }

    /// <summary>
    /// The data file read into a table.
    /// </summary>
    public class DataReader
    {
        public DataTable dataTable;
    }
}
