/*
 * Shows unhandled GUI-thread exceptions to the user. The thread-exception handler hands the
 * exception to a helper that displays its message in a warning box under a localized error
 * caption.
 */
using System;
using System.Windows.Forms;
using Ac.Mui;

namespace MelviVik.Revit.RAS.Classes
{
    internal class ExceptionHandler
    {
        #region Methods
        public static void OnGuiUnhandedException(object sender, System.Threading.ThreadExceptionEventArgs e)
        {
            HandleUnhandledException(e.Exception);
        }

        /// <summary>
        /// Every unhandled exception is shown to the user.
        /// </summary>
        private static void HandleUnhandledException(object o)
        {
            Exception ex = o as Exception;
            // The check is on the object and not on the cast, so a non-Exception object is still
            // shown, through its ToString.
            if (o != null)
            {
                string message = "";

                string messageBoxCaptionError = Localization.GetString("messageBoxCaptionError");

                if (ex != null) message = ex.Message;
                else message = o.ToString();

                MessageBox.Show(message, messageBoxCaptionError, MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
            }
        }
        #endregion
    } // class
}
