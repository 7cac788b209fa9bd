/*
 * Declares no fields; an instance carries no data of its own.
 */
using System;
using System.Collections.Generic;

namespace Common.Message.IntegrationMessages.PayInterface
{
    public class CheckStatusRes
    {
    }
}
