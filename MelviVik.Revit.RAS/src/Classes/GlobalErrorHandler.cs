using System.IO;
using System.Windows.Forms;
using Ac.Mui;
using MelviVik.Utilities.AppDomainUtils;

namespace MelviVik.Revit.RAS.Classes
{
    /// <summary>
    /// Errors of the installation itself, which only a reinstallation mends.
    /// </summary>
    internal static class GlobalErrorHandler
    {
        /// <summary>
        /// True, after telling the user, when the installed library folder is missing.
        /// </summary>
        public static bool HaveGlobalErrors()
        {
            if (Directory.Exists(CurrentComponent.InstalledComponent.LibraryLocation))
            {
                return false;
            }

            MessageBox.Show(string.Format(Localization.GetString("messageReinstallationRequired"), CurrentComponent.InstalledComponent.LibraryLocation),
                ConfigAppDomain.GetComponentName(), MessageBoxButtons.OK, MessageBoxIcon.Error);
            return true;
        }
    }
}
