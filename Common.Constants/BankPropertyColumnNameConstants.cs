/*
 * Holds one bank property column name, valued with its own identifier.
 */
using System;
using System.Collections.Generic;

namespace Common.Constants
{
    public static class BankPropertyColumnNameConstants
    {
        public const string ReceiptEmailTemplateKeyName = "ReceiptEmailTemplateKeyName";
    }
}
