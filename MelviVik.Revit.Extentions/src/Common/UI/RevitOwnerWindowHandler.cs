using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace MelviVik.Common.UI
{
    /// <summary>
    /// The host's main window as the owner of the add-in's dialogs.
    /// </summary>
    public class RevitOwnerWindowHandler : IWin32Window
    {
        public IntPtr Handle
        {
            get { return Process.GetCurrentProcess().MainWindowHandle; }
        }
    }
}
