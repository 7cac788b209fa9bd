/*
 * Response message returning ParentChildWallet items alongside a separate integer TotalCount and
 * integer CodeTagQR width and height; nothing here ties TotalCount to the list's length.
 */
using Common.DbPropertyLayer;
using Framework.Definitions;
using Framework.Definitions.Transform;
using System;
using System.Collections.Generic;

namespace Common.Message.MerchantMessages
{
    public class GetParentChildWalletRes : TransformResponseBase
    {
        public int CodeTagQRHeight { get; set; }
        public int CodeTagQRWidth { get; set; }
        public List<ParentChildWallet> ListWallets { get; set; }
        public int TotalCount { get; set; }
    }
}
