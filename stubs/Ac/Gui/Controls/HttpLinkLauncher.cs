// Stand-in for the Ac.Gui.Controls link launcher, which cannot be had here: the address goes to
// the system's default handler, as the host would do.
using System.Diagnostics;

namespace Ac.Gui.Controls
{
    public static class HttpLinkLauncher
    {
        public static void OpenLink(string url)
        {
            Process.Start(url);
        }
    }
}
