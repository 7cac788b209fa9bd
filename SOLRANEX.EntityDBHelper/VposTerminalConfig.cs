using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;

namespace SOLRANEX.EntityDBHelper
{
    /// <summary>
    /// The unit of work's view of a VposTerminalConfig row
    /// </summary>
    public class VposTerminalConfig : Common.DbPropertyLayer.VposTerminalConfig
    {
        public bool PaylinkEnabled { get; set; }
    }
}
