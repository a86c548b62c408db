using System.Reflection;
using System.Runtime.CompilerServices;

namespace QuaraNo.Orm.Entities
{
    public abstract class EntityFieldsBase<T> where T : EntityFieldsBase<T>
    {
        private static EntityTableAttribute table;

        /// <summary>
        /// T.Table compiles to this member and does not run T's static constructor, so it is run
        /// here before the table is read.
        /// </summary>
        public static EntityTableAttribute Table
        {
            get
            {
                RuntimeHelpers.RunClassConstructor(typeof(T).TypeHandle);
                return table;
            }
        }

        /// <summary>
        /// Fills T's static EntityField properties from their EntityFieldDescription attributes.
        /// </summary>
        protected static void InitFields()
        {
            table = typeof(T).GetCustomAttribute<EntityTableAttribute>();
            foreach (var property in typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Static))
            {
                var description = property.GetCustomAttribute<EntityFieldDescriptionAttribute>();
                if (description is null)
                    continue;

                var field = new EntityField(description.Name);
                property.SetValue(null, field);
                if (description.PrimaryKey)
                    table.PrimaryKey = field;
            }
        }
    }
}
