/*
 * Holds only a wallet account's mobile number, as a string.
 */
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class WalletAccountR2P
    {
        public string MobileNumber { get; set; }
    }
}
