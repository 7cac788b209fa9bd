/*
 * Request with no fields of its own; everything it carries comes from TransformRequestBase.
 */
using Framework.Definitions.Transform;
using System;
using System.Collections.Generic;

namespace Common.Message.MerchantMessages
{
    public class SearchMerchantNegativeBalanceReq : TransformRequestBase
    {
    }
}
