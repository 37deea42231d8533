using System.Collections.Generic;
using System.Windows.Forms;
using MelviVik.Utilities.AppDomainUtils;

namespace MelviVik.Revit.Extentions.Utilities
{
    /// <summary>
    /// Collects the messages of a long command and shows them at its end.
    /// </summary>
    public static class Logger
    {
        static readonly List<string> Messages = new List<string>();

        public static void Init(bool writeToFile, bool showTime, bool append)
        {
            Messages.Clear();
        }

        public static void Log(string message)
        {
            Messages.Add(message);
        }

        /// <summary>
        /// Shows the collected messages in one message box; with onlyWhenNotEmpty, none when there are none.
        /// </summary>
        public static void Show(bool onlyWhenNotEmpty)
        {
            if (Messages.Count > 0 || !onlyWhenNotEmpty)
            {
                MessageBox.Show(string.Join("\n", Messages), ConfigAppDomain.GetComponentName(), MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        public static void Dispose()
        {
            Messages.Clear();
        }
    }
}
