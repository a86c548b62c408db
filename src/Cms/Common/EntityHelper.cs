using System.Collections.Generic;
using System.Linq;
using MySqlConnector;
using QuaraNo.Orm;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Common
{
    /// <summary>
    /// Runs the ORM's queries on MariaDB through MySqlConnector.
    /// </summary>
    public class EntityHelper
    {
        public EntityHelper(string connectionString)
        {
            ConnectionString = connectionString;
        }

        public string ConnectionString { get; }

        /// <summary>
        /// One dictionary per row, keyed by column name.
        /// </summary>
        public List<Dictionary<string, object>> FetchRows(Query query)
        {
            var values = new List<object>();
            using (var connection = new MySqlConnection(ConnectionString))
            using (var command = new MySqlCommand(query.ToSql(values), connection))
            {
                for (var i = 0; i < values.Count; i++)
                    command.Parameters.AddWithValue($"@p{i}", values[i]);
                connection.Open();

                var rows = new List<Dictionary<string, object>>();
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        var row = new Dictionary<string, object>();
                        for (var i = 0; i < reader.FieldCount; i++)
                            row[reader.GetName(i)] = reader.GetValue(i);
                        rows.Add(row);
                    }
                }
                return rows;
            }
        }

        /// <summary>
        /// Loads the row of the entity's table whose primary key is primaryKey; Exists() is true
        /// when it was found.
        /// </summary>
        public void FetchEntity(EntityBase entity, object primaryKey)
        {
            var query = new Query().SetTable(entity.Table).AddCondition(entity.Table.PrimaryKey == primaryKey);
            var row = FetchRows(query).FirstOrDefault();
            if (row is null)
                return;

            foreach (var column in row)
                entity[column.Key] = column.Value;
            entity.Fetched = true;
        }
    }
}
