/*
 * Asks to assign one app version to several terminal nodes; TerminalNodeIds stays null unless the
 * caller sets it.
 */
using Framework.Definitions.Transform;
using System.Collections.Generic;

namespace Common.Message.AppVersionMessages
{
    public class AssignAppVersionToTerminalsReq : TransformRequestBase
    {
        public int AppVersionId { get; set; }
        public List<int> TerminalNodeIds { get; set; }
    }
}
