/*
 * Marker attribute with no members or logic of its own.
 */
using System;
using System.Collections.Generic;

namespace Framework.Core
{
    public class JsonNetFilterAttribute : Attribute
    {
    }
}
