/*
 * Declares no members, so an instance carries no data.
 */
using System;
using System.Collections.Generic;

namespace Common.Message.CubeMessages
{
    public class InvoiceDisplayData
    {
    }
}
