/*
 * At startup, stores the full path of a single existing file given on the command line in
 * Shared.File, and otherwise does nothing.
 */
using OneZip.Classes;
using System.IO;
using System.Windows;

namespace OneZip
{
    /// <summary>
    /// Logique d'interaction pour App.xaml
    /// </summary>
    public partial class App : Application
    {
        void Application_Startup(object sender, StartupEventArgs e)
        {
            if (e.Args.Length != 1)
                return;
            // FullName resolves a relative argument against the current directory.
            FileInfo fi = new FileInfo(e.Args[0]);
            if (fi.Exists)
                Shared.File = fi.FullName;
        }
    }
}
