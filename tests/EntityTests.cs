/*
 * Integration tests that drive the ORM and the activity service against a real database. Each test
 * builds the production host to get the EntityHelper and the activities service, writes rows with
 * raw SQL, and reads them back through FetchEntity, GetActivityFromData or EntityProjector to
 * check the mapped values. Insert records each table and id it creates, and Dispose deletes them
 * in reverse order so rows that reference earlier ones go first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.DependencyInjection;
using MySqlConnector;
using QuaraNo.Cms.Account;
using QuaraNo.Cms.Activities;
using QuaraNo.Cms.Common;
using QuaraNo.Cms.Entities;
using QuaraNo.Cms.Notify.Entities;
using QuaraNo.Cms.Notify.Extensions;
using QuaraNo.Orm;
using Xunit;

namespace QuaraNo.Cms.Notify.Tests
{
    /// <summary>
    /// Runs against the MariaDB of appsettings.json; each test deletes the rows it inserts.
    /// </summary>
    public class EntityTests : IDisposable
    {
        private readonly EntityHelper entityHelper;
        private readonly ICmsActivitiesService activitiesService;
        /// <summary>
        /// xUnit builds a new class instance per test, so this list only holds the current test's
        /// rows.
        /// </summary>
        private readonly List<(string Table, uint Id)> inserted = new List<(string, uint)>();

        public EntityTests()
        {
            // Uses the same service wiring as the program, so the connection string comes from the
            // Cms entry of the configuration.
            var services = Program.CreateHostBuilder(new string[0]).Build().Services;
            entityHelper = services.GetRequiredService<EntityHelper>();
            activitiesService = services.GetRequiredService<ICmsActivitiesService>();
        }

        [Fact]
        public void ActivityComesBackWithItsJsonValuesEntityAndAccount()
        {
            var accountId = Insert("account", "email", "reader@example.org");
            // The account row is inserted first so its id can go into fk_account; obj_data holds
            // the activity as JSON with a Text property.
            var streamId = Insert("activity_stream", "fk_account, obj_data", accountId, "{\"Text\":\"hello\"}");

            var activity = ReadActivity(streamId);

            Assert.Equal("hello", activity.Text);
            Assert.Equal(streamId, activity.Entity.Id);
            Assert.Equal(accountId, activity.Account.Id);
            Assert.Equal("reader@example.org", activity.Account.Email);
        }

        [Fact]
        public void MissingRowGivesDefaultAndEmptyDataWithoutAccountGivesANewActivity()
        {
            // uint.MaxValue is used as an id expected to match no row; FetchEntity then leaves the
            // entity unfetched, and the assertion expects null back.
            Assert.Null(ReadActivity(uint.MaxValue));

            // Here the same value sits in fk_account, pointing at no account, and obj_data is
            // empty. The activity is expected back with no Text and no Account but still carrying
            // its stream entity.
            var streamId = Insert("activity_stream", "fk_account, obj_data", uint.MaxValue, "");
            var activity = ReadActivity(streamId);

            Assert.Null(activity.Text);
            Assert.Equal(streamId, activity.Entity.Id);
            Assert.Null(activity.Account);
        }

        [Fact]
        public void NotifyRowLoadsIntoTheEntityAndProjectsIntoAModel()
        {
            var accountId = Insert("account", "email", "notified@example.org");
            var payloadUid = Guid.NewGuid();
            var handlerUid = Guid.NewGuid();
            var modified = new DateTime(2026, 12, 13, 10, 30, 0);
            // Insert binds values by position, so the column list order must match the arguments:
            // account id, two Guids, then the timestamp.
            var id = Insert("cms_account_notify", "fk_account, uid_payload, uid_handler, date_modified", accountId, payloadUid, handlerUid, modified);

            var entity = new CmsAccountNotifyEntity();
            entityHelper.FetchEntity(entity, id);
            Assert.True(entity.Exists());
            Assert.Equal(accountId, entity.FkAccount);
            Assert.Equal(payloadUid, entity.PayloadUid);
            Assert.Equal(handlerUid, entity.HandlerUid);
            Assert.Equal(modified, entity.DateModified);

            var projection = EntityProjector<NotifyModel>.CreateFromModel();
            // The payload Guid condition narrows the result to this row. AddGroupingAndFields both
            // selects and groups by NotifyModel's two columns, so a single model is expected.
            var query = new Query().SetTable(CmsAccountNotifyFields.Table)
                .AddCondition(CmsAccountNotifyFields.PayloadUid == payloadUid)
                .AddGroupingAndFields(projection);
            var model = Assert.Single(projection.Merge(entityHelper, query));
            Assert.Equal(id, model.Id);
            Assert.Equal(handlerUid, model.HandlerUid);
        }

        public void Dispose()
        {
            // Reversed so that the notify and stream rows referencing an account are deleted
            // before the account itself.
            inserted.Reverse();
            foreach (var (table, id) in inserted)
                Execute($"DELETE FROM {table} WHERE id = @p0", id);
        }

        private TestActivity ReadActivity(uint streamId)
        {
            var streamEntity = new ActivityStreamEntity();
            entityHelper.FetchEntity(streamEntity, streamId);
            return activitiesService.GetActivityFromData<TestActivity>(entityHelper, streamEntity);
        }

        private uint Insert(string table, string columns, params object[] values)
        {
            // Example: three values give "@p0, @p1, @p2", the same names Execute binds them under.
            var parameters = string.Join(", ", values.Select((value, i) => $"@p{i}"));
            var id = Execute($"INSERT INTO {table} ({columns}) VALUES ({parameters})", values);
            inserted.Add((table, id));
            return id;
        }

        private uint Execute(string sql, params object[] values)
        {
            using (var connection = new MySqlConnection(entityHelper.ConnectionString))
            using (var command = new MySqlCommand(sql, connection))
            {
                for (var i = 0; i < values.Length; i++)
                    command.Parameters.AddWithValue($"@p{i}", values[i]);
                connection.Open();
                command.ExecuteNonQuery();
                // The id of the row just inserted; when Dispose runs a DELETE, the caller ignores
                // it.
                return (uint)command.LastInsertedId;
            }
        }

        /// <summary>
        /// Minimal activity; the tests expect Text from the JSON in obj_data, Account from
        /// fk_account, and Entity from SetEntity.
        /// </summary>
        public class TestActivity : iActivity
        {
            public string Text { get; set; }
            public CmsAccountModel Account { get; set; }
            public ActivityStreamEntity Entity { get; private set; }

            public void SetEntity(ActivityStreamEntity entity)
            {
                Entity = entity;
            }
        }

        public class NotifyModel
        {
            /// <summary>
            /// Each attribute names the notify column the projector reads into this property.
            /// </summary>
            [CmsAccountNotifyField(CmsAccountNotifyFieldIndex.Id)]
            public uint Id { get; set; }

            /// <summary>
            /// Nullable so that a NULL column can be stored, since ConvertValue yields null for
            /// DBNull.
            /// </summary>
            [CmsAccountNotifyField(CmsAccountNotifyFieldIndex.HandlerUid)]
            public Guid? HandlerUid { get; set; }
        }
    }
}
