/*
 * Pairs a Tahweel bank id and a scheme id, both strings, with a nullable CubeBankId.
 */
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class TahweelScheme
    {
        public long? CubeBankId { get; set; }
        public int Id { get; set; }
        public string TahweelBankId { get; set; }
        public string TahweelSchemeId { get; set; }
    }
}
