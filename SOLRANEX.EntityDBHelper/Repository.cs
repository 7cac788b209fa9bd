using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using System.Reflection;
using SOLRANEX.DBHelper;

namespace SOLRANEX.EntityDBHelper
{
    /// <summary>
    /// The rows of one entity's table. Reads answer at once; writes wait for the unit of work's Commit,
    /// which writes the entity with what hangs on it: an entity it refers to first (its id then set on this one),
    /// the entities of its collections after (this one's key set on each of them)
    /// </summary>
    public class Repository<T> where T : class
    {
        private readonly Uow uow;

        public Repository(Uow uow)
        {
            this.uow = uow;
        }

        public void Insert(T entity)
        {
            uow.Pending.Add(() => Save(entity, uow));
        }

        public void Update(T entity)
        {
            uow.Pending.Add(() => Save(entity, uow));
        }

        public void Delete(object id)
        {
            uow.Pending.Add(() => DataAccess.Execute(string.Format("DELETE FROM \"{0}\" WHERE \"{1}\" = @id", DataAccess.Table(typeof(T)), Key(typeof(T))), new { id }));
        }

        public List<T> GetAll(Func<T, bool> filter = null, string includeProperties = "")
        {
            var rows = DataAccess.Query<T>(string.Format("SELECT * FROM \"{0}\"", DataAccess.Table(typeof(T))));
            return filter == null ? rows : rows.Where(filter).ToList();
        }

        public T GetFirstOrDefault(Func<T, bool> filter)
        {
            return GetAll(filter).FirstOrDefault();
        }

        internal static string Key(Type type)
        {
            var keyed = type.GetProperties().FirstOrDefault(p => p.GetCustomAttributes(typeof(System.ComponentModel.DataAnnotations.KeyAttribute), true).Any());
            return keyed != null ? keyed.Name : type.GetProperty("Id") != null ? "Id" : "NodeId";
        }

        private static void Save(object entity, Uow uow)
        {
            // the merchant save updates each account of the request, also those the merchant has not: nothing to save
            if (entity == null)
            {
                return;
            }
            var type = entity.GetType();
            var key = type.GetProperty(Key(type));
            foreach (var reference in type.GetProperties().Where(p => IsEntity(p.PropertyType)))
            {
                var referred = reference.GetValue(entity);
                var foreignKey = (System.ComponentModel.DataAnnotations.Schema.ForeignKeyAttribute)Attribute.GetCustomAttribute(reference, typeof(System.ComponentModel.DataAnnotations.Schema.ForeignKeyAttribute));
                var idProperty = type.GetProperty(foreignKey != null ? foreignKey.Name : reference.Name + "Id") ?? type.GetProperty(reference.Name + "_Id");
                if (referred != null && idProperty != null)
                {
                    Save(referred, uow);
                    idProperty.SetValue(entity, Convert.ChangeType(KeyOf(referred), Nullable.GetUnderlyingType(idProperty.PropertyType) ?? idProperty.PropertyType));
                }
            }
            Resolve(entity, uow.Added);
            var id = DataAccess.Save(entity, key.Name);
            uow.Added[key.Name != "Id" ? key.Name : type.Name + "Id"] = id;
            uow.Written.Add(entity);
            key.SetValue(entity, Convert.ChangeType(id, key.PropertyType));
            foreach (var collection in type.GetProperties().Where(p => p.PropertyType != typeof(string) && typeof(IEnumerable).IsAssignableFrom(p.PropertyType) && p.PropertyType.IsGenericType))
            {
                var items = collection.GetValue(entity) as IEnumerable;
                if (items == null || !IsEntity(collection.PropertyType.GetGenericArguments()[0])) continue;
                foreach (var item in items)
                {
                    var itemType = item.GetType();
                    var foreignKey = itemType.GetProperty(type.Name + key.Name) ?? itemType.GetProperty(type.Name + "_" + key.Name) ?? (key.Name != "Id" ? itemType.GetProperty(key.Name) : null) ?? itemType.GetProperty(type.Name + "Id");
                    if (foreignKey != null)
                    {
                        foreignKey.SetValue(item, Convert.ChangeType(id, Nullable.GetUnderlyingType(foreignKey.PropertyType) ?? foreignKey.PropertyType));
                    }
                    Save(item, uow);
                }
            }
        }

        /// <summary>
        /// As the unit of work of the first commit did, a reference that the code left at 0 points at the row of its type
        /// written in the same commit (a new terminal's merchant, set before the new merchant had its id); true where one did
        /// </summary>
        internal static bool Resolve(object entity, Dictionary<string, object> added)
        {
            var key = Key(entity.GetType());
            var references = entity.GetType().GetProperties().Where(p => p.Name != key && p.CanWrite && added.ContainsKey(p.Name) && (Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType).IsPrimitive && Convert.ToDecimal(p.GetValue(entity) ?? -1) == 0).ToList();
            foreach (var reference in references)
            {
                reference.SetValue(entity, Convert.ChangeType(added[reference.Name], Nullable.GetUnderlyingType(reference.PropertyType) ?? reference.PropertyType));
            }
            return references.Any();
        }

        private static object KeyOf(object entity)
        {
            return entity.GetType().GetProperty(Key(entity.GetType())).GetValue(entity);
        }

        private static bool IsEntity(Type type)
        {
            return type.IsClass && type.Namespace == typeof(Uow).Namespace && type.GetProperties().Any();
        }
        public void InsertRange(IEnumerable<T> entities)
        {
            foreach (var entity in entities)
            {
                Insert(entity);
            }
        }

        public void UpdateRange(IEnumerable<T> entities)
        {
            foreach (var entity in entities)
            {
                Update(entity);
            }
        }

    }
}
