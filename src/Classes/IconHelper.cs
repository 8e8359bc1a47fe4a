using System.IO;
using System.Windows.Media.Imaging;

namespace OneZip.Classes
{
    public static class IconHelper
    {
        /// <summary>
        /// Returns the first frame only, whichever size an .ico stores first.
        /// </summary>
        public static BitmapSource Icon(string file)
        {
            var image = BitmapDecoder.Create(File.OpenRead(file), BitmapCreateOptions.None, BitmapCacheOption.None);
            var frame = image.Frames[0];
            return frame;
        }
    }
}
