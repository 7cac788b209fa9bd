using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;

namespace SOLRANEX.EntityDBHelper
{
    /// <summary>
    /// The unit of work's view of a TerminalAssignedTemplate row
    /// </summary>
    public class TerminalAssignedTemplate : Common.DbPropertyLayer.TerminalAssignedTemplate
    {
    }
}
