using System.Windows.Forms;
using Ac.Mui;
using Ac.Products;
using MelviVik.Utilities.AppDomainUtils;
using Sp.Agent;

namespace MelviVik.Revit.Extentions.Nlm
{
    public static class Nl
    {
        /// <summary>
        /// Asks the licensing agent for a seat of the package for this component; false, after
        /// telling the user why, when it is refused.
        /// </summary>
        public static bool CheckLicence(Package pkg, InstalledPackage installedPkg, Component component, string currentComponentId)
        {
            string refusal;
            if (Agent.TryAcquireSeat(pkg.Id, currentComponentId, out refusal))
            {
                return true;
            }

            MessageBox.Show(string.Format(Localization.GetString("messageLicenceRefused"), component.DisplayName, installedPkg.Version, refusal),
                ConfigAppDomain.GetComponentName(), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            return false;
        }

        /// <summary>
        /// Restarts the idle timer of the package's seat.
        /// </summary>
        public static void ResetTimer(Package pkg)
        {
            Agent.ResetIdleTimer(pkg.Id);
        }
    }
}
