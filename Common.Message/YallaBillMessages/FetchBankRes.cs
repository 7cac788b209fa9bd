/*
 * Response gathering one bank's records: Bank, BankConfiguration, BankOnusBinList, a scheme, a
 * DataTransferFile and an SMS template ConfParameter. IsMDRExceptional is a string rather than a
 * bool, so callers compare it as text.
 */
using Common.DbPropertyLayer;
using Framework.Definitions.YallaBill;
using System;
using System.Collections.Generic;

namespace Common.Message.YallaBillMessages
{
    public class FetchBankRes : YallaBillResponseBase
    {
        public Bank Bank { get; set; }
        public BankConfiguration BankConfiguration { get; set; }
        public List<BankBinOnus> BankOnusBinList { get; set; }
        public TahweelScheme BankTahweelScheme { get; set; }
        public DataTransferFile DataTransferFile { get; set; }
        public string IsMDRExceptional { get; set; }
        public string mVisaBin { get; set; }
        public ConfParameter SMSTemplate { get; set; }
    }
}
