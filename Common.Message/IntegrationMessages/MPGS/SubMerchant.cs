/*
 * Has no members; an instance holds nothing of its own.
 */
using System;
using System.Collections.Generic;

namespace Common.Message.IntegrationMessages.MPGS
{
    public class SubMerchant
    {
    }
}
