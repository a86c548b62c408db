using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using QuaraNo.Cms.Common;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Orm
{
    /// <summary>
    /// Fills models of T from query rows through their EntityFieldReferenceAttribute properties.
    /// </summary>
    public class EntityProjector<T> where T : new()
    {
        private List<(PropertyInfo Property, iEntityField Field)> columns;

        public IEnumerable<iEntityField> Fields => columns.Select(column => column.Field);

        /// <summary>
        /// One column per attribute, so a property with several attributes is set from each in
        /// turn.
        /// </summary>
        public static EntityProjector<T> CreateFromModel()
        {
            return new EntityProjector<T>
            {
                columns = typeof(T).GetProperties()
                    .SelectMany(property => property.GetCustomAttributes<EntityFieldReferenceAttribute>()
                        .Select(attribute => (property, attribute.Field)))
                    .ToList()
            };
        }

        /// <summary>
        /// Runs the query and returns one T per row.
        /// </summary>
        public List<T> Merge(EntityHelper entityHelper, Query query)
        {
            return entityHelper.FetchRows(query).Select(row =>
            {
                var item = new T();
                foreach (var (property, field) in columns)
                    property.SetValue(item, EntityBase.ConvertValue(row[field.Field], property.PropertyType));
                return item;
            }).ToList();
        }
    }
}
