// Stand-in for the Ac.Mui culture helpers, which cannot be had here: the thread culture is
// reset to the one first seen and given "." as the decimal separator.
using System.Globalization;
using System.Threading;

namespace Ac.Mui.Utils
{
    public static class Culture
    {
        [System.ThreadStatic]
        private static CultureInfo _original;

        /// <summary> Restores the thread's culture as it was when first seen here. </summary>
        public static void ResetCurrentCultureToOriginal()
        {
            Thread.CurrentThread.CurrentCulture = GetOriginal();
        }

        /// <summary> The thread's culture gets "." as its decimal separator. </summary>
        public static void SetEnglishDecimalNumberFormat()
        {
            GetOriginal();
            var culture = (CultureInfo)Thread.CurrentThread.CurrentCulture.Clone();
            culture.NumberFormat.NumberDecimalSeparator = ".";
            Thread.CurrentThread.CurrentCulture = culture;
        }

        private static CultureInfo GetOriginal()
        {
            return _original ?? (_original = Thread.CurrentThread.CurrentCulture);
        }
    }
}
