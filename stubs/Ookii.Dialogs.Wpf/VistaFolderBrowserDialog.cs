// Stand-in for Ookii.Dialogs.Wpf's VistaFolderBrowserDialog (the package is not served here):
// hands on to WPF's own OpenFolderDialog, created in ShowDialog so that it belongs to the thread
// that shows it.
using System.Windows;
using Microsoft.Win32;

namespace Ookii.Dialogs.Wpf
{
    public class VistaFolderBrowserDialog
    {
        public string SelectedPath { get; set; } = string.Empty;

        public bool? ShowDialog(Window owner)
        {
            var dialog = new OpenFolderDialog();
            var result = dialog.ShowDialog(owner);
            if (result == true)
            {
                SelectedPath = dialog.FolderName;
            }

            return result;
        }
    }
}
