/*
 * Reads terminal models: all of them ordered by Id, or the one whose ModelName matches the given
 * name whatever its letter case.
 */
using Common.DbPropertyLayer;
using System.Collections.Generic;

namespace SOLRANEX.DBHelper
{
    public static class TerminalModelDBHelper
    {
        public static List<TerminalModel> GetAllTerminalModels()
        {
            return DataAccess.Query<TerminalModel>("SELECT * FROM \"TerminalModel\" ORDER BY \"Id\"");
        }

        public static TerminalModel GetTerminalModel(string modelName)
        {
            // Both sides are lowercased, so "ABC" and "abc" match.
            return DataAccess.QueryFirst<TerminalModel>("SELECT * FROM \"TerminalModel\" WHERE lower(\"ModelName\") = lower(@modelName)", new { modelName });
        }
    }
}
