/*
 * Error detail from MPGSRes: a cause string and an explanation string.
 */
using System;
using System.Collections.Generic;

namespace Common.Message.IntegrationMessages.MPGS
{
    public class Error
    {
        public string cause { get; set; }
        public string explanation { get; set; }
    }
}
