/*
 * Response message returning bank display data, the logo and its format as strings, with an
 * IsUnThemedQrEnabled flag and a list of GetBraroNiaCodeRes items.
 */
using System;
using System.Collections.Generic;
using Framework.Definitions.Transform;

namespace Common.Message.MerchantMessages
{
    public class GetAllBraroNiaCodeRes : TransformResponseBase
    {
        public string BankLogo { get; set; }
        public string BankLogoFormat { get; set; }
        public string BankName { get; set; }
        public bool IsUnThemedQrEnabled { get; set; }
        public List<GetBraroNiaCodeRes> ListBraroNiaCode { get; set; }
    }
}
