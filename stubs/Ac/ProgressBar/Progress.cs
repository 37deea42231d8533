// Stand-in for the Ac.ProgressBar progress window, which cannot be had here: it keeps the
// window's state (shown, value, maximum, status, cancel button and whether it was pressed) and
// draws nothing.
namespace Ac.ProgressBar
{
    public static class Progress
    {
        private static bool _cancelButtonVisible;

        public static int Value { get; private set; }

        public static int Maximum { get; private set; }

        public static bool IsVisible { get; private set; }

        public static string Status { get; private set; }

        public static bool WasCancelled { get; private set; }

        /// <summary> Starts at 0 of maximum; the title has no window to go to. </summary>
        public static void Show(string title, int maximum, bool showCancel)
        {
            Value = 0;
            Maximum = maximum;
            Status = string.Empty;
            WasCancelled = false;
            _cancelButtonVisible = showCancel;
            IsVisible = true;
        }

        public static void Increment()
        {
            if (Value < Maximum) Value++;
        }

        public static void SetStatus(string text)
        {
            Status = text;
        }

        /// <summary> What the cancel button does; nothing when it is not shown. </summary>
        public static void Cancel()
        {
            if (IsVisible && _cancelButtonVisible) WasCancelled = true;
        }

        public static void HideCancelButton()
        {
            _cancelButtonVisible = false;
        }

        public static void Hide()
        {
            IsVisible = false;
        }
    }
}
