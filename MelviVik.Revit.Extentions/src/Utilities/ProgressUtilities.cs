using Ac.ProgressBar;

namespace MelviVik.Revit.Extentions.Utilities
{
    /// <summary>
    /// The product's progress bar, as the commands use it.
    /// </summary>
    public static class ProgressUtilities
    {
        public static void ShowProgressWithInit(string title, int maximum, bool showCancel, bool showStatus)
        {
            Progress.Show(title, maximum, showCancel);
        }

        public static void IncrementProgressCounter()
        {
            Progress.Increment();
        }

        public static void SetStatus(string status)
        {
            Progress.SetStatus(status);
        }

        /// <summary>
        /// True once the user has pressed the progress bar's cancel button.
        /// </summary>
        public static bool WasTerminatedByUser()
        {
            return Progress.WasCancelled;
        }

        public static void HideCancel()
        {
            Progress.HideCancelButton();
        }

        public static void Hide()
        {
            Progress.Hide();
        }
    }
}
