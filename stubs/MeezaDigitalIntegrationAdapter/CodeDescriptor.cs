// Stand-in for the QR image renderer used beside the Meeza Digital QR parser, which no registry serves: encodes
// the QR payload with QRCoder and renders it as a PNG image.
using System.IO;
using QRCoder;

namespace MeezaDigitalIntegrationAdapter.QRParser
{
    public class CodeDescriptor
    {
        private readonly string content;
        private QRCodeData code;

        private CodeDescriptor(string content)
        {
            this.content = content;
        }

        public static CodeDescriptor Init(string content)
        {
            return string.IsNullOrEmpty(content) ? null : new CodeDescriptor(content);
        }

        public bool TryEncode()
        {
            code = new QRCodeGenerator().CreateQrCode(content, QRCodeGenerator.ECCLevel.M);
            return code != null;
        }

        public void Render(Stream stream)
        {
            var png = new PngByteQRCode(code).GetGraphic(10);
            stream.Write(png, 0, png.Length);
        }
    }
}
