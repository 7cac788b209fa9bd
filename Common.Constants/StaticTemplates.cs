namespace Common.Constants
{
    /// <summary>
    /// The code-tag PDF's page templates and the default bank logo, as base64 images: plain white pages that the
    /// merchant name, codes and QR are drawn on
    /// </summary>
    public class StaticTemplates
    {
        private const string Blank = "data:image/png;base64,iVBORw0KGgoAAAANSUhEUgAAAAgAAAAICAIAAABLbSncAAAAD0lEQVR42mP4jwMwDC0JALoev0GJ6La7AAAAAElFTkSuQmCC";
        public const string defaultImage = Blank;
        public const string PdfTemplateImgmVisa = Blank;
        public const string PdfTemplateImgmVisaUnThemed = Blank;
        public const string PdfTemplateImgTahweel = Blank;
        public const string PdfTemplateImgTahweelmVisa = Blank;
        public const string PdfTemplateImgTahweelmVisaUnThemed = Blank;
        public const string PdfTemplateImgTahweelUnThemed = Blank;
    }
}
