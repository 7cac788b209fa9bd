/*
 * Two network id constants that hold their own names, plus the nested IdentificationType enum,
 * which declares no members.
 */
using System;
using System.Collections.Generic;

namespace Common.Constants
{
    public class TahweelConstants
    {
    
        public enum IdentificationType
        {
        }
        public const string BraroNiaNetworkId = "BraroNiaNetworkId";
        public const string TahweelNetworkID = "TahweelNetworkID";
    }
}
