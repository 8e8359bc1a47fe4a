/*
 * Registers OneZip, for the current user only, as the opener of .zip, .rar, .7z and .tar files.
 * For each extension it writes a ProgID key OneZip.<ext> whose open command runs OneZip.exe from
 * the app's base directory with the chosen file as "%1". It also sets that ProgID's icon from
 * ThemeHelper and points the extension key's default value at the ProgID.
 */
using System;
using System.IO;
using Microsoft.Win32;

namespace OneZip.Classes
{
    public static class Extension
    {
        public static void SetAsDefault()
        {
            // A null value name writes the key's default value, and Registry.SetValue creates any
            // missing keys. Both the exe path and %1 are quoted so paths with spaces stay single
            // arguments.
            Registry.SetValue("HKEY_CURRENT_USER\\SOFTWARE\\Classes\\OneZip.zip\\Shell\\Open\\Command", null!, '\"' + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "OneZip.exe") + "\" \"%1\"");
            Registry.SetValue("HKEY_CURRENT_USER\\SOFTWARE\\Classes\\OneZip.zip\\DefaultIcon", null!, ThemeHelper.FileZip);
            Registry.SetValue("HKEY_CURRENT_USER\\SOFTWARE\\Classes\\.zip", null!, "OneZip.zip");
            Registry.SetValue("HKEY_CURRENT_USER\\SOFTWARE\\Classes\\OneZip.rar\\Shell\\Open\\Command", null!, '\"' + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "OneZip.exe") + "\" \"%1\"");
            Registry.SetValue("HKEY_CURRENT_USER\\SOFTWARE\\Classes\\OneZip.rar\\DefaultIcon", null!, ThemeHelper.FileRar);
            Registry.SetValue("HKEY_CURRENT_USER\\SOFTWARE\\Classes\\.rar", null!, "OneZip.rar");
            Registry.SetValue("HKEY_CURRENT_USER\\SOFTWARE\\Classes\\OneZip.7z\\Shell\\Open\\Command", null!, '\"' + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "OneZip.exe") + "\" \"%1\"");
            Registry.SetValue("HKEY_CURRENT_USER\\SOFTWARE\\Classes\\OneZip.7z\\DefaultIcon", null!, ThemeHelper.FileSevenZip);
            Registry.SetValue("HKEY_CURRENT_USER\\SOFTWARE\\Classes\\.7z", null!, "OneZip.7z");
            Registry.SetValue("HKEY_CURRENT_USER\\SOFTWARE\\Classes\\OneZip.tar\\Shell\\Open\\Command", null!, '\"' + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "OneZip.exe") + "\" \"%1\"");
            Registry.SetValue("HKEY_CURRENT_USER\\SOFTWARE\\Classes\\OneZip.tar\\DefaultIcon", null!, ThemeHelper.FileTar);
            Registry.SetValue("HKEY_CURRENT_USER\\SOFTWARE\\Classes\\.tar", null!, "OneZip.tar");
        }
    }
}
