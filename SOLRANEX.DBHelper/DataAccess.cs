using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Reflection;
using Dapper;
using Npgsql;

namespace SOLRANEX.DBHelper
{
    /// <summary>
    /// Runs SQL on the PostgreSQL database; tables and columns are named after the entity classes and their properties
    /// </summary>
    public static class DataAccess
    {
        /// <summary>
        /// Read once: once System.Web's membership is up, Mono reads the configuration through System.Web
        /// </summary>
        public static readonly string ConnectionString = ConfigurationManager.ConnectionStrings["SOLRANEX"].ConnectionString;

        public static IDbConnection Open()
        {
            var connection = new NpgsqlConnection(ConnectionString);
            connection.Open();
            return connection;
        }

        public static List<T> Query<T>(string sql, object param = null)
        {
            using (var connection = Open())
            {
                return connection.Query<T>(sql, param).ToList();
            }
        }

        public static T QueryFirst<T>(string sql, object param = null)
        {
            using (var connection = Open())
            {
                return connection.Query<T>(sql, param).FirstOrDefault();
            }
        }

        public static int Execute(string sql, object param = null)
        {
            using (var connection = Open())
            {
                return connection.Execute(sql, param);
            }
        }

        /// <summary>
        /// Inserts the entity's columns, all but its key, and returns the key the database gave it
        /// </summary>
        public static long Insert<T>(T entity, string key)
        {
            var columns = Columns(entity.GetType()).Where(c => c != key).ToList();
            var sql = string.Format("INSERT INTO \"{0}\" ({1}) VALUES ({2}) RETURNING \"{3}\"", Table(entity.GetType()),
                string.Join(", ", columns.Select(c => "\"" + c + "\"")), string.Join(", ", columns.Select(c => "@" + c)), key);
            using (var connection = Open())
            {
                return Convert.ToInt64(connection.ExecuteScalar(sql, entity));
            }
        }

        /// <summary>
        /// Updates the columns of the entity's row, found by its key, but those named to keep
        /// </summary>
        public static int Update<T>(T entity, string key, params string[] keep)
        {
            var columns = Columns(entity.GetType()).Where(c => c != key && !keep.Contains(c));
            var sql = string.Format("UPDATE \"{0}\" SET {1} WHERE \"{2}\" = @{2}", Table(entity.GetType()),
                string.Join(", ", columns.Select(c => "\"" + c + "\" = @" + c)), key);
            return Execute(sql, entity);
        }

        /// <summary>
        /// Updates the entity's row where its key is set (but the columns named to keep), else inserts it; returns its key
        /// </summary>
        public static long Save<T>(T entity, string key, params string[] keep)
        {
            var id = Convert.ToInt64(entity.GetType().GetProperty(key).GetValue(entity));
            if (id > 0)
            {
                Update(entity, key, keep);
                return id;
            }
            return Insert(entity, key);
        }

        /// <summary>
        /// The entity's table: its [Table] name, else its class name
        /// </summary>
        public static string Table(Type type)
        {
            var table = (System.ComponentModel.DataAnnotations.Schema.TableAttribute)Attribute.GetCustomAttribute(type, typeof(System.ComponentModel.DataAnnotations.Schema.TableAttribute));
            return table != null ? table.Name : type.Name;
        }

        public static IEnumerable<string> Columns(Type type)
        {
            return type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.CanWrite && !Attribute.IsDefined(p, typeof(System.ComponentModel.DataAnnotations.Schema.NotMappedAttribute)) && IsColumnType(Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType))
                .Select(p => p.Name);
        }

        private static bool IsColumnType(Type type)
        {
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal)
                || type == typeof(DateTime) || type == typeof(TimeSpan) || type == typeof(byte[]) || type == typeof(Guid);
        }
    }
}
