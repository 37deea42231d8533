// Stand-in for the Sp.Agent licensing agent, which cannot be had here. It is the only licence
// server of this project and it refuses every licence it is asked about; nothing makes it answer yes.
using System;
using System.Collections.Generic;

namespace Sp.Agent
{
    public static class Agent
    {
        static readonly Dictionary<string, DateTime> LastActivity = new Dictionary<string, DateTime>();

        /// <summary>
        /// Asks for a seat of the package for the component. Always refused, with the reason.
        /// </summary>
        public static bool TryAcquireSeat(string packageId, string componentId, out string refusal)
        {
            refusal = string.Format("No valid licence of package '{0}' for component '{1}' was found.", packageId, componentId);
            return false;
        }

        /// <summary>
        /// Whether any valid licence of the product is installed. Always false.
        /// </summary>
        public static bool HasValidLicence()
        {
            return false;
        }

        /// <summary>
        /// Restarts the idle timer of the package's seat.
        /// </summary>
        public static void ResetIdleTimer(string packageId)
        {
            LastActivity[packageId] = DateTime.Now;
        }
    }
}
