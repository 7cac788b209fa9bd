/*
 * Request that has exactly the fields of AMSReq and adds none, kept as its own type.
 */
using System;
using System.Collections.Generic;

namespace Common.Message.Framework.core
{
    public class AggAMSReq : AMSReq
    {
    }
}
