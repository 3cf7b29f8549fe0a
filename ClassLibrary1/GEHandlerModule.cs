using System;
using System.Windows;

namespace ClassLibrary1
{
    /// <summary>
    /// Errors that are logged and shown.
    /// </summary>
    public static class GEHandlerModule
    {
        public static void GEHandler(Exception ex)
        {
            LogWriter.WriteLog(ex.ToString());
            MessageBox.Show(ex.Message, Su.MakerName, MessageBoxButton.OK, MessageBoxImage.Error);
        }

        public static void ShowErrorWithPreamble(string preamble, Exception ex)
        {
            LogWriter.WriteLog(preamble);
            LogWriter.WriteLog(ex.ToString());
            MessageBox.Show(preamble + Environment.NewLine + Environment.NewLine + ex.Message, Su.MakerName, MessageBoxButton.OK, MessageBoxImage.Error);
        }
    }
}
