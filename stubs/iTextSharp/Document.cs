// Stand-in for iTextSharp (iText 5), which no registry serves for .NET Framework with System.Drawing images: the
// document, writer and image members that the merchant code-tag PDF uses, handed on to PDFsharp, one page an image.
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
using PdfSharp.Drawing;
using PdfSharp.Pdf;

namespace iTextSharp.text
{
    public class Document
    {
        internal Stream Output { get; set; }
        private readonly List<Image> images = new List<Image>();

        public void Open()
        {
            images.Clear();
        }

        public bool Add(Image image)
        {
            images.Add(image);
            return true;
        }

        public void Close()
        {
            var pdf = new PdfDocument();
            foreach (var image in images)
            {
                using (var stream = new MemoryStream(image.Data))
                {
                    var picture = XImage.FromStream(stream);
                    var page = pdf.AddPage();
                    page.Width = XUnit.FromPoint(picture.PointWidth);
                    page.Height = XUnit.FromPoint(picture.PointHeight);
                    using (var graphics = XGraphics.FromPdfPage(page))
                    {
                        graphics.DrawImage(picture, 0, 0);
                    }
                }
            }
            if (pdf.PageCount == 0)
            {
                pdf.AddPage();
            }
            pdf.Save(Output, false);
        }
    }

    public class Image
    {
        internal byte[] Data { get; private set; }

        public static Image GetInstance(System.Drawing.Image image, ImageFormat format)
        {
            using (var stream = new MemoryStream())
            {
                image.Save(stream, format);
                return new Image { Data = stream.ToArray() };
            }
        }
    }
}

namespace iTextSharp.text.pdf
{
    public class PdfWriter
    {
        public static PdfWriter GetInstance(Document document, Stream os)
        {
            document.Output = os;
            return new PdfWriter();
        }
    }
}
