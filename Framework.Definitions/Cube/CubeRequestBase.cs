/*
 * Cube requests' base: a RequestBase with no member of its own.
 */
using System;
using System.Collections.Generic;

namespace Framework.Definitions.Cube
{
    public class CubeRequestBase : RequestBase
    {
    }
}
