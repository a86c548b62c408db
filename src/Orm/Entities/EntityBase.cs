using System;
using System.Collections.Generic;

namespace QuaraNo.Orm.Entities
{
    /// <summary>
    /// One row of Table, its values keyed by column name.
    /// </summary>
    public abstract class EntityBase
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        protected EntityBase(EntityTableAttribute table)
        {
            Table = table;
        }

        public EntityTableAttribute Table { get; }

        /// <summary>
        /// Set by EntityHelper.FetchEntity when the row was found.
        /// </summary>
        internal bool Fetched { get; set; }

        public object this[string field]
        {
            get => values.TryGetValue(field, out var value) ? value : null;
            set => values[field] = value;
        }

        /// <summary>
        /// default(T) when the value is missing or NULL.
        /// </summary>
        public T GetValue<T>(string field)
        {
            return ConvertValue(this[field], typeof(T)) is T value ? value : default;
        }

        public bool Exists()
        {
            return Fetched;
        }

        internal static object ConvertValue(object value, Type type)
        {
            if (value is null || value is DBNull)
                return null;
            return Convert.ChangeType(value, Nullable.GetUnderlyingType(type) ?? type);
        }
    }
}
