/*
 * Pairs one Parameter object with a value string, ParamterValue, that is held apart from it.
 */
using Common.DbPropertyLayer;
using System;
using System.Collections.Generic;

namespace Common.Message.TerminalMessages
{
    public class SingleParamModel
    {
        public Parameter Parameter { get; set; }
        public string ParamterValue { get; set; }
    }
}
