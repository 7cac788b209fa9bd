/*
 * Reply to a payment-order confirmation; it adds no fields to CubeResponseBase.
 */
using Framework.Definitions.Cube;
using System;
using System.Collections.Generic;

namespace Common.Message.CubeMessages.PayLink
{
    public class ConfirmPaymentOrderRes : CubeResponseBase
    {
    }
}
