/*
 * Empty base type from which the request bases derive.
 */
using System;
using System.Collections.Generic;

namespace Framework.Definitions
{
    public class RequestBase
    {
    }
}
