/*
 * Shows modal ModernWpf message boxes titled OneZip with only an OK button. Each message has its
 * own method, and its text comes from Localization.GetObject under a key equal to the method name.
 * Error messages use the error icon, while the set-as-default success message uses the information
 * icon.
 */
using System.Windows;
using MessageBox = ModernWpf.MessageBox;

namespace OneZip.Classes
{
    public static class Messages
    {
        public static void MainWindowExtractErrorMessage()
        {
            // The language file is reloaded for every message, so the text follows the Language
            // preference in effect at the moment of display.
            MessageBox.Show(Localization.GetObject("MainWindowExtractErrorMessage").ToString(), "OneZip", MessageBoxButton.OK, MessageBoxImage.Error);
        }

        public static void MainWindowCompressErrorMessage()
        {
            MessageBox.Show(Localization.GetObject("MainWindowCompressErrorMessage").ToString(), "OneZip", MessageBoxButton.OK, MessageBoxImage.Error);
        }

        public static void MainWindowCompressFileErrorMessage()
        {
            MessageBox.Show(Localization.GetObject("MainWindowCompressFileErrorMessage").ToString(), "OneZip", MessageBoxButton.OK, MessageBoxImage.Error);
        }

        public static void MainWindowButtonSetAsDefaultSuccessfullyMessage()
        {
            MessageBox.Show(Localization.GetObject("MainWindowButtonSetAsDefaultSuccessfullyMessage").ToString(), "OneZip", MessageBoxButton.OK, MessageBoxImage.Information);
        }

        public static void MainWindowButtonSetAsDefaultErrorMessage()
        {
            MessageBox.Show(Localization.GetObject("MainWindowButtonSetAsDefaultErrorMessage").ToString(), "OneZip", MessageBoxButton.OK, MessageBoxImage.Error);
        }
    }
}
