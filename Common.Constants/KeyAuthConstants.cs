/*
 * Holds key authentication name keys, each valued with its own identifier.
 */
using System;
using System.Collections.Generic;

namespace Common.Constants
{
    public class KeyAuthConstants
    {
        public const string KeyAuth = "KeyAuth";
        public const string KeyAuthValue = "KeyAuthValue";
    }
}
