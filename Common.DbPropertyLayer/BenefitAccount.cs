/*
 * An account row that carries nothing but its integer Id.
 */
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class BenefitAccount
    {
        public int Id { get; set; }
    }
}
