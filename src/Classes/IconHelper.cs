using System.IO;
using System.Windows.Media.Imaging;

namespace OneZip.Classes
{
    public static class IconHelper
    {
        /// <summary>
        /// Returns the first frame only, whichever size an .ico stores first. OnLoad decodes it
        /// before the file is closed.
        /// </summary>
        public static BitmapSource Icon(string file)
        {
            using (var stream = File.OpenRead(file))
            {
                var decoder = BitmapDecoder.Create(stream, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
                return decoder.Frames[0];
            }
        }
    }
}
