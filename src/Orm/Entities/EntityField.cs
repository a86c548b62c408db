/*
 * Column references and the conditions built from them. Comparing an EntityField with == or !=
 * does not test equality: it yields an EntityCondition that holds the field, the SQL operator and
 * the value. EntityRelation pairs a referencing column with the column it points to.
 */
namespace QuaraNo.Orm.Entities
{
    public interface iEntityField
    {
        /// <summary>
        /// The column name.
        /// </summary>
        string Field { get; }
    }

    /// <summary>
    /// A column; field == value gives the condition that Query.AddCondition takes, so compare a
    /// field with null through "is null".
    /// </summary>
#pragma warning disable CS0660, CS0661 // == builds a condition; equality stays by reference
    public class EntityField : iEntityField
    {
        public EntityField(string field)
        {
            Field = field;
        }

        public string Field { get; }

        public static EntityCondition operator ==(EntityField field, object value)
        {
            return new EntityCondition(field, "=", value);
        }

        public static EntityCondition operator !=(EntityField field, object value)
        {
            // "<>" is the SQL not-equal operator, so the condition renders as `column` <> @pN.
            return new EntityCondition(field, "<>", value);
        }
    }
#pragma warning restore CS0660, CS0661

    /// <summary>
    /// Its properties are set only by the constructor. Field is typed as the interface, so any
    /// column reference can be compared.
    /// </summary>
    public class EntityCondition
    {
        public EntityCondition(iEntityField field, string comparison, object value)
        {
            Field = field;
            Comparison = comparison;
            Value = value;
        }

        public iEntityField Field { get; }
        public string Comparison { get; }
        public object Value { get; }
    }

    public abstract class EntityRelation
    {
        public iEntityField ForeignKey { get; protected set; }
        public iEntityField PrimaryKey { get; protected set; }
    }

    public class ForeignKeyRelation : EntityRelation
    {
        /// <summary>
        /// Takes the referencing column first, then the column it refers to.
        /// </summary>
        public ForeignKeyRelation(iEntityField foreignKey, iEntityField primaryKey)
        {
            ForeignKey = foreignKey;
            PrimaryKey = primaryKey;
        }
    }
}
