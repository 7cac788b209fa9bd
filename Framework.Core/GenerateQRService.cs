/*
 * Runs QR generation with the standard pay-link request and response types.
 */
using Common.Message.CubeMessages.PayLink;

namespace Framework.Core
{
    public class GenerateQRService : GenerateQR<GenerateQRReq, GenerateQRRes>
    {
    }
}
