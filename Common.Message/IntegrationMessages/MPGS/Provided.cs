/*
 * Wraps a single CardEmv in its card property.
 */
using Common.Message.IntegrationMessages;
using System;
using System.Collections.Generic;

namespace Common.Message.IntegrationMessages.MPGS
{
    public class Provided
    {
        public CardEmv card { get; set; }
    }
}
