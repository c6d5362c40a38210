/*
 * Wraps WPF message boxes and application shutdown: an action is run, its outcome is reported in a
 * dialog, and some helpers then end the application. A null message shows no dialog, which lets
 * callers suppress either outcome.
 */
using System;

namespace TvtLauncher
{
    public static class GuiUtil
    {
        /// <summary>
        /// The success message appears only if the action finishes without throwing; any exception
        /// is swallowed and replaced by the fixed error text.
        /// </summary>
        public static void Alert(Action action, string success, string error)
        {
            try
            {
                if (action != null)
                    action();

                AlertInfo(success);
            }
            catch (Exception)
            {
                AlertError(error);
            }
        }

        /// <summary>
        /// Shutdown runs only after the dialog is closed, since MessageBox.Show blocks.
        /// </summary>
        public static void ShutDown(Action action, string success, string error)
        {
            Alert(action, success, error);
            System.Windows.Application.Current.Shutdown();
        }

        /// <summary>
        /// Unlike ShutDown, the exception's own message is shown, nothing is shown on success, and
        /// shutdown follows in both cases.
        /// </summary>
        public static void ShutDownError(Action action)
        {
            try
            {
                if (action != null)
                    action();
            }
            catch (Exception e)
            {
                AlertError(e.Message);
            }
            System.Windows.Application.Current.Shutdown();
        }

        public static void AlertError(string message) {
            AlertError(message, null);
        }

        /// <summary>
        /// A null caption falls back to "Error".
        /// </summary>
        public static void AlertError(string message, string caption) {
            if (message != null)
                System.Windows.MessageBox.Show(message, caption != null ? caption : "Error", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
        }

        public static void AlertInfo(string message) {
            if (message != null)
                System.Windows.MessageBox.Show(message, "Information", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Information);
        }

        public static void AlertWarning(string message) {
            if (message != null)
                System.Windows.MessageBox.Show(message, "Warning", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning);
        }

        public static void ShutdownInfo(string message) {
            AlertInfo(message);
            System.Windows.Application.Current.Shutdown();
        }

        public static void ShutdownError(string message) {
            AlertError(message);
            System.Windows.Application.Current.Shutdown();
        }

    }
}
