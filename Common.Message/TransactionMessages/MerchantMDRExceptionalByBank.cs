/*
 * Declares an empty class with no members.
 */
using System;
using System.Collections.Generic;

namespace Common.Message.TransactionMessages
{
    public class MerchantMDRExceptionalByBank
    {
    }
}
