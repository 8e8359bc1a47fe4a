/*
 * Launches Windows Explorer on a path, either opening it or selecting it in its folder, but only
 * when OpenAfter is set. It also restarts the application by starting its own executable and then
 * shutting down the current instance.
 */
using System.Diagnostics;
using System.Windows;

namespace OneZip.Classes
{
    public static class ProcessHelper
    {
        public static void Open(string path)
        {
            if (!Preferences.OpenAfter)
            {
                return;
            }

            var startInfo = new ProcessStartInfo
            {
                FileName = "explorer.exe",
                Arguments = "\"" + path + "\""
            };

            Process.Start(startInfo);
        }

        public static void OpenWithSelect(string path)
        {
            if (!Preferences.OpenAfter)
            {
                return;
            }

            // The /Select switch opens the parent folder with the item highlighted, and quoting
            // keeps paths with spaces whole.
            var startInfo = new ProcessStartInfo
            {
                FileName = "explorer.exe",
                Arguments = @"/Select,""" + path + "\""
            };

            Process.Start(startInfo);
        }

        public static void StartMe()
        {
            var startInfo = new ProcessStartInfo
            {
                FileName = Process.GetCurrentProcess().MainModule?.FileName
            };

            // The new instance starts before Shutdown is requested, so both run briefly at the
            // same time.
            Process.Start(startInfo);
            Application.Current.Shutdown();
        }
    }
}
