/*
 * Resolves theme assets under Assets\Themes in the application's base directory, using the Theme
 * preference as the subfolder name. Every property is recomputed on each read, so a theme change
 * applies on the next access. The icon properties return file paths and the image properties
 * return URIs. The sound properties return WAV paths used by Sounds, and LogoIcon decodes the logo
 * through IconHelper.
 */
using System.IO;
using System.Windows.Media.Imaging;

namespace OneZip.Classes
{
    public static class ThemeHelper
    {
        /// <summary>
        /// Rooted at the base directory rather than the working directory, so assets still resolve
        /// when the program is started from another folder.
        /// </summary>
        private static readonly string RootPath = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, @"Assets\Themes");

        /// <summary>
        /// Every read opens and decodes the file again, and a missing file makes File.OpenRead
        /// throw from this getter.
        /// </summary>
        public static BitmapSource LogoIcon => IconHelper.Icon(Path.Combine(RootPath, Preferences.Theme, @"Icons\Logo.ico"));
        public static string FileZip => Path.Combine(RootPath, Preferences.Theme, @"Icons\Zip.ico");
        public static string FileSevenZip => Path.Combine(RootPath, Preferences.Theme, @"Icons\7z.ico");
        public static string FileRar => Path.Combine(RootPath, Preferences.Theme, @"Icons\Rar.ico");
        public static string FileTar => Path.Combine(RootPath, Preferences.Theme, @"Icons\Tar.ico");

        public static System.Uri LogoSvg => new System.Uri(Path.Combine(RootPath, Preferences.Theme, @"Images\Archive.svg"), System.UriKind.RelativeOrAbsolute);
        public static System.Uri PasswordSvg => new System.Uri(Path.Combine(RootPath, Preferences.Theme, @"Images\Password.svg"), System.UriKind.RelativeOrAbsolute);
        public static System.Uri GeographySvg => new System.Uri(Path.Combine(RootPath, Preferences.Theme, @"Images\Geography.svg"), System.UriKind.RelativeOrAbsolute);
        public static System.Uri SoundSvg => new System.Uri(Path.Combine(RootPath, Preferences.Theme, @"Images\Sound.svg"), System.UriKind.RelativeOrAbsolute);
        public static System.Uri ThemeSvg => new System.Uri(Path.Combine(RootPath, Preferences.Theme, @"Images\Theme.svg"), System.UriKind.RelativeOrAbsolute);

        public static string CompleteSound => Path.Combine(RootPath, Preferences.Theme, @"Sounds\Complete.wav");
        public static string ErrorSound => Path.Combine(RootPath, Preferences.Theme, @"Sounds\Error.wav");
    }
}
