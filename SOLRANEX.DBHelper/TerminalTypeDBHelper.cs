/*
 * Reads terminal types: every type, or one found by name or by id. Each read is narrowed by the
 * InvetoryAllowed flag only when a value for it is passed.
 */
using System.Collections.Generic;
using Common.DbPropertyLayer;

namespace SOLRANEX.DBHelper
{
    public static class TerminalTypeDBHelper
    {
        /// <summary>
        /// The terminal types that are, or are not, hardware (inventory) types; all where not asked
        /// </summary>
        public static List<TerminalType> GetAllTerminalTypes(bool? invetoryAllowed)
        {
            // A null flag turns the filter off. The ::boolean cast gives the parameter a type even
            // when it is null. For example, null lists every type, while false lists only those
            // whose flag is false.
            return DataAccess.Query<TerminalType>("SELECT * FROM \"TerminalType\" WHERE (@invetoryAllowed::boolean IS NULL OR \"InvetoryAllowed\" = @invetoryAllowed::boolean) ORDER BY \"Id\"",
                new { invetoryAllowed });
        }

        public static TerminalType GetTerminalType(string typeName, bool? invetoryAllowed = null)
        {
            // The name is compared case-insensitively.
            return DataAccess.QueryFirst<TerminalType>("SELECT * FROM \"TerminalType\" WHERE lower(\"TypeName\") = lower(@typeName) " +
                "AND (@invetoryAllowed::boolean IS NULL OR \"InvetoryAllowed\" = @invetoryAllowed::boolean)", new { typeName, invetoryAllowed });
        }

        public static TerminalType GetTerminalType(int id, bool? invetoryAllowed = null)
        {
            return DataAccess.QueryFirst<TerminalType>("SELECT * FROM \"TerminalType\" WHERE \"Id\" = @id " +
                "AND (@invetoryAllowed::boolean IS NULL OR \"InvetoryAllowed\" = @invetoryAllowed::boolean)", new { id, invetoryAllowed });
        }
    }
}
