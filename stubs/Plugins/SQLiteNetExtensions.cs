// Stand-in for SQLiteNetExtensions (relations for sqlite-net), which NuGet does not serve: the
// [OneToMany] and [ForeignKey] attributes and the WithChildren calls PlateDatabase makes, reading
// and writing the related rows for real through sqlite-net.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace SQLiteNetExtensions.Attributes
{
    /// <summary>A list of the rows whose foreign key holds this row's primary key; not a column.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class OneToManyAttribute : IgnoreAttribute
    {
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class ForeignKeyAttribute : IndexedAttribute
    {
        public ForeignKeyAttribute(Type foreignType)
        {
            ForeignType = foreignType;
        }

        public Type ForeignType { get; }
    }
}

namespace SQLiteNetExtensions.Extensions
{
    public static class ReadOperations
    {
        public static List<T> GetAllWithChildren<T>(this SQLiteConnection connection, Expression<Func<T, bool>> filter = null) where T : new()
        {
            var table = connection.Table<T>();
            var elements = (filter == null ? table : table.Where(filter)).ToList();
            foreach (var element in elements)
                connection.GetChildren(element);
            return elements;
        }

        /// <summary>Fills each [OneToMany] list of the element from the rows that point at it.</summary>
        public static void GetChildren<T>(this SQLiteConnection connection, T element)
        {
            var key = connection.GetMapping(typeof(T)).PK.GetValue(element);
            foreach (var relation in Relations(typeof(T)))
            {
                var childMapping = connection.GetMapping(relation.ChildType);
                var rows = connection.Query(childMapping, $"select * from \"{childMapping.TableName}\" where \"{relation.ForeignKey.Name}\" = ?", key);
                var list = (IList)Activator.CreateInstance(relation.Property.PropertyType);
                foreach (var row in rows)
                    list.Add(row);
                relation.Property.SetValue(element, list);
            }
        }

        internal static IEnumerable<(PropertyInfo Property, Type ChildType, PropertyInfo ForeignKey)> Relations(Type type)
        {
            foreach (var property in type.GetRuntimeProperties().Where(p => p.GetCustomAttribute<OneToManyAttribute>() != null))
            {
                var childType = property.PropertyType.GetGenericArguments()[0];
                var foreignKey = childType.GetRuntimeProperties().First(p => p.GetCustomAttribute<ForeignKeyAttribute>()?.ForeignType == type);
                yield return (property, childType, foreignKey);
            }
        }
    }

    public static class WriteOperations
    {
        /// <summary>Inserts the element, then its [OneToMany] rows with their foreign key set to it.</summary>
        public static void InsertWithChildren<T>(this SQLiteConnection connection, T element)
        {
            connection.RunInTransaction(() =>
            {
                connection.Insert(element);
                var key = connection.GetMapping(typeof(T)).PK.GetValue(element);
                foreach (var relation in ReadOperations.Relations(typeof(T)))
                {
                    if (!(relation.Property.GetValue(element) is IEnumerable children))
                        continue;
                    foreach (var child in children)
                    {
                        relation.ForeignKey.SetValue(child, key);
                        connection.Insert(child);
                    }
                }
            });
        }
    }
}
