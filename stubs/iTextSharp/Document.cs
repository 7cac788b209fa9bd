// Stand-in for iTextSharp (iText 5), which no registry serves for .NET Framework with System.Drawing images: the
// document, writer and image members that the merchant code-tag PDF uses, handed on to PDFsharp, one page an image;
// and the table, cell, phrase, font and colour members that the AMS transactions PDF uses, handed on to MigraDocCore.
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
        private readonly List<pdf.PdfPTable> tables = new List<pdf.PdfPTable>();
        private Rectangle pageSize = PageSize.A4;

        public void Open()
        {
            images.Clear();
        }

        public bool Add(Image image)
        {
            images.Add(image);
            return true;
        }

        public bool Add(pdf.PdfPTable table)
        {
            tables.Add(table);
            return true;
        }

        /// <summary>
        /// When any table was added, only the tables are written and the added images are dropped;
        /// iText writes all elements in order.
        /// </summary>
        public void Close()
        {
            if (tables.Count > 0)
            {
                RenderTables();
                return;
            }
            var pdf = new PdfDocument();
            foreach (var image in images)
            {
                using (var stream = new MemoryStream(image.Data))
                {
                    var picture = XImage.FromStream(stream);
                    // Each image gets its own page sized to the image and drawn at the origin;
                    // iText places images on pages of the document size within its margins.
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
                // With no images an empty page is written, where iText throws that the document
                // has no pages.
                pdf.AddPage();
            }
            // Output stays open whatever CloseStream says; iText closes it unless CloseStream is
            // false.
            pdf.Save(Output, false);
        }
        public bool SetMargins(float marginLeft, float marginRight, float marginTop, float marginBottom)
        {
            // The margins are ignored; iText uses them for layout.
            return true;
        }

        public bool SetPageSize(Rectangle pageSize)
        {
            this.pageSize = pageSize;
            return true;
        }

        // each table a MigraDoc table of its columns, its cells in order (a cell spans its colspan), on pages of the size set
        private void RenderTables()
        {
            var document = new MigraDocCore.DocumentObjectModel.Document();
            var section = document.AddSection();
            section.PageSetup.PageWidth = MigraDocCore.DocumentObjectModel.Unit.FromPoint(pageSize.Width);
            section.PageSetup.PageHeight = MigraDocCore.DocumentObjectModel.Unit.FromPoint(pageSize.Height);
            section.PageSetup.LeftMargin = section.PageSetup.RightMargin = MigraDocCore.DocumentObjectModel.Unit.FromPoint(20);
            foreach (var table in tables)
            {
                var grid = section.AddTable();
                double width = (pageSize.Width - 40) * (table.WidthPercentage > 0 ? table.WidthPercentage : 100) / 100 / table.NumberOfColumns;
                for (int i = 0; i < table.NumberOfColumns; i++)
                {
                    grid.AddColumn(MigraDocCore.DocumentObjectModel.Unit.FromPoint(width));
                }
                MigraDocCore.DocumentObjectModel.Tables.Row row = null;
                int column = table.NumberOfColumns;
                foreach (var cell in table.Cells)
                {
                    if (column + cell.Colspan > table.NumberOfColumns)
                    {
                        row = grid.AddRow();
                        column = 0;
                    }
                    var target = row.Cells[column];
                    target.MergeRight = cell.Colspan - 1;
                    var color = cell.BackgroundColor ?? BaseColor.WHITE;
                    target.Shading.Color = new MigraDocCore.DocumentObjectModel.Color((byte)color.R, (byte)color.G, (byte)color.B);
                    var text = target.AddParagraph(cell.Phrase?.Content ?? string.Empty);
                    text.Format.Font.Size = cell.Phrase?.Font?.Size ?? 8;
                    text.Format.Font.Bold = cell.Phrase?.Font?.Style == Font.BOLD;
                    column += cell.Colspan;
                }
            }
            var renderer = new MigraDocCore.Rendering.PdfDocumentRenderer(true) { Document = document };
            renderer.RenderDocument();
            renderer.PdfDocument.Save(Output, false);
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

    public class Rectangle
    {
        public Rectangle(float width, float height)
        {
            Width = width;
            Height = height;
        }
        public float Width { get; }
        public float Height { get; }

        public Rectangle Rotate()
        {
            return new Rectangle(Height, Width);
        }
    }

    public static class PageSize
    {
        public static readonly Rectangle A4 = new Rectangle(595, 842);
    }

    public class BaseColor
    {
        public static readonly BaseColor BLACK = new BaseColor(0, 0, 0);
        public static readonly BaseColor WHITE = new BaseColor(255, 255, 255);

        public BaseColor(int red, int green, int blue)
        {
            R = red;
            G = green;
            B = blue;
        }
        public int R { get; }
        public int G { get; }
        public int B { get; }
    }

    public class Font
    {
        public const int NORMAL = 0;
        public const int BOLD = 1;
        public enum FontFamily { HELVETICA }

        public Font(FontFamily family, float size, int style, BaseColor color)
        {
            Size = size;
            Style = style;
        }
        public float Size { get; }
        public int Style { get; }
    }

    public class Phrase
    {
        public Phrase(string content, Font font)
        {
            Content = content;
            Font = font;
        }
        public string Content { get; }
        public Font Font { get; }
    }
}

namespace iTextSharp.text.pdf
{
    public class PdfPTable
    {
        public PdfPTable(int numColumns)
        {
            NumberOfColumns = numColumns;
        }
        public int NumberOfColumns { get; }
        public float WidthPercentage { get; set; }
        /// <summary>
        /// Header rows are not repeated on new pages, unlike iText.
        /// </summary>
        public int HeaderRows { get; set; }
        internal List<PdfPCell> Cells { get; } = new List<PdfPCell>();

        public void AddCell(PdfPCell cell)
        {
            Cells.Add(cell);
        }
    }

    public class PdfPCell
    {
        public const int ALIGN_LEFT = 0;

        public PdfPCell(Phrase phrase)
        {
            Phrase = phrase;
        }
        public Phrase Phrase { get; }
        public int Colspan { get; set; } = 1;
        /// <summary>
        /// Border, padding and alignment are not drawn; only the colspan, background and phrase are
        /// used.
        /// </summary>
        public int Border { get; set; }
        public float Padding { get; set; }
        public float PaddingBottom { get; set; }
        public float PaddingTop { get; set; }
        public int HorizontalAlignment { get; set; }
        public BaseColor BackgroundColor { get; set; }
    }

    public class PdfWriter
    {
        public static PdfWriter GetInstance(Document document, Stream os)
        {
            document.Output = os;
            return new PdfWriter();
        }
        public bool CloseStream { get; set; }
    }
}
