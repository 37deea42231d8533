using System;
using System.Windows.Forms;
using Ac.Mui;
using MelviVik.Utilities.AppDomainUtils;
using Sp.Agent;

namespace MelviVik.Revit.Extentions.Licencing
{
    public static class LicencingManager
    {
        /// <summary>
        /// Runs the tool only when the licensing agent reports a valid licence; otherwise shows
        /// the refusal and runs nothing.
        /// </summary>
        public static void LaunchProtectedTool(Action tool)
        {
            if (!Agent.HasValidLicence())
            {
                MessageBox.Show(Localization.GetString("messageLicenceNotValid"), ConfigAppDomain.GetComponentName(), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }

            tool();
        }
    }
}
