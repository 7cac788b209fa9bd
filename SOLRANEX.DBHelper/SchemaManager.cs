using System.IO;

namespace SOLRANEX.DBHelper
{
    /// <summary>
    /// Applies the schema that ships with the library: the tables that are missing are created and seeded
    /// </summary>
    public static class SchemaManager
    {
        public static void EnsureSchema()
        {
            using (var stream = typeof(SchemaManager).Assembly.GetManifestResourceStream("SOLRANEX.DBHelper.Schema.sql"))
            using (var reader = new StreamReader(stream))
            {
                DataAccess.Execute(reader.ReadToEnd());
            }
        }
    }
}
