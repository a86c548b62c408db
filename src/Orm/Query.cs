using System.Collections.Generic;
using System.Linq;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Orm
{
    public class Query
    {
        private readonly List<iEntityField> fields = new List<iEntityField>();
        private readonly List<EntityCondition> conditions = new List<EntityCondition>();
        private EntityTableAttribute table;

        public Query SetTable(EntityTableAttribute table)
        {
            this.table = table;
            return this;
        }

        public Query AddCondition(EntityCondition condition)
        {
            conditions.Add(condition);
            return this;
        }

        /// <summary>
        /// The projector's columns go into both the SELECT list and GROUP BY.
        /// </summary>
        public Query AddGroupingAndFields<T>(EntityProjector<T> projector) where T : new()
        {
            fields.AddRange(projector.Fields);
            return this;
        }

        /// <summary>
        /// Selects every column when no field was added. The condition values are appended to
        /// values and stand in the SQL as @p0, @p1, ... in that order.
        /// </summary>
        public string ToSql(List<object> values)
        {
            var columns = string.Join(", ", fields.Select(field => $"`{field.Field}`"));
            var sql = $"SELECT {(fields.Count > 0 ? columns : "*")} FROM `{table.TableName}`";

            var where = new List<string>();
            foreach (var condition in conditions)
            {
                where.Add($"`{condition.Field.Field}` {condition.Comparison} @p{values.Count}");
                values.Add(condition.Value);
            }
            if (where.Count > 0)
                sql += " WHERE " + string.Join(" AND ", where);
            if (fields.Count > 0)
                sql += " GROUP BY " + columns;
            return sql;
        }
    }
}
