/*
 * Holds an integer Id and a Success flag for the answer to an account inquiry.
 */
using System;
using System.Collections.Generic;

namespace Common.Message.IntegrationMessages.PWMS
{
    public class AccountInqRes
    {
        public int Id { get; set; }
        public bool Success { get; set; }
    }
}
