/*
 * Turns HTML into plain text and draws it on a white bitmap, and can encode a bitmap as JPEG
 * bytes. Markup is not laid out. Line breaks and closing block tags become new lines, all other
 * tags are removed, and entities are decoded.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;

namespace SOLRANEX.Utilities
{
    /// <summary>
    /// Draws an HTML receipt as an image: its text, line by line, on a white page of the size asked
    /// </summary>
    public class HtmlToBitmapConverter
    {
        public Bitmap Render(string html, Size size)
        {
            var text = Regex.Replace(html ?? string.Empty, @"<\s*(br|/p|/div|/tr|/h\d)\s*/?>", "\n", RegexOptions.IgnoreCase);
            text = WebUtility.HtmlDecode(Regex.Replace(text, "<[^>]+>", string.Empty));
            // A zero or negative width or height falls back to 400 by 600 pixels.
            var bitmap = new Bitmap(size.Width > 0 ? size.Width : 400, size.Height > 0 ? size.Height : 600);
            using (var graphics = Graphics.FromImage(bitmap))
            using (var font = new Font(FontFamily.GenericSansSerif, 10))
            {
                graphics.Clear(Color.White);
                // The text wraps inside a 5-pixel margin, and text below the page's height is cut
                // off.
                graphics.DrawString(text, font, Brushes.Black, new RectangleF(5, 5, bitmap.Width - 10, bitmap.Height - 10));
            }
            return bitmap;
        }

        /// <summary>
        /// Only the memory stream is disposed here, so the caller still owns the bitmap.
        /// </summary>
        public static byte[] ImageToByteArray(Bitmap image)
        {
            using (var stream = new MemoryStream())
            {
                image.Save(stream, ImageFormat.Jpeg);
                return stream.ToArray();
            }
        }
    }
}
