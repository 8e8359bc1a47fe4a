// Stand-in for SharpVectors' SvgViewbox (the SharpVectors package is not served here): draws the
// SVG file with the Svg package and shows the bitmap, scaled to the box.
using System;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Svg;

namespace SharpVectors.Converters
{
    public class SvgViewbox : Viewbox
    {
        private Uri _source;

        public Uri Source
        {
            get => _source;
            set
            {
                _source = value;
                using var bitmap = SvgDocument.Open(value.LocalPath).Draw();
                using var stream = new MemoryStream();
                bitmap.Save(stream, ImageFormat.Png);
                stream.Position = 0;
                Child = new Image { Source = BitmapFrame.Create(stream, BitmapCreateOptions.None, BitmapCacheOption.OnLoad) };
            }
        }
    }
}
