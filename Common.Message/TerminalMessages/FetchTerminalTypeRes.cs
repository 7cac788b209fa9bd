/*
 * Returns one terminal type record.
 */
using Common.DbPropertyLayer;
using Common.Constants;
using Framework.Definitions;
using Framework.Definitions.Transform;
using System;
using System.Collections.Generic;

namespace Common.Message.TerminalMessages
{
    public class FetchTerminalTypeRes : TransformResponseBase
    {
        /// <summary>
        /// Written fully qualified so the type resolves to Common.DbPropertyLayer whatever other
        /// imported namespaces declare.
        /// </summary>
        public Common.DbPropertyLayer.TerminalType TerminalType { get; set; }
    }
}
