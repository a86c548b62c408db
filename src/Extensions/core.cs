/*
 * Builds an activity object from a stored activity-stream row and attaches the row's account; the
 * file also declares a sample notification model. The activity's own data comes from the row's
 * JSON, and the account is loaded with a separate query.
 */
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using System.Linq;
using QuaraNo.Cms.Account;
using QuaraNo.Cms.Activities;
using QuaraNo.Cms.Authentication;
using QuaraNo.Cms.Common;
using QuaraNo.Cms.Entities;
using QuaraNo.Cms.Notify.Entities;
using QuaraNo.Common.Caching;
using QuaraNo.Common.MessageBroker;
using QuaraNo.Orm;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Notify.Extensions
{
    #region extensions
    public static class ActivityServiceExtensions
    {
        public static T GetActivityFromData<T>(
            this ICmsActivitiesService activitiesService,
            EntityHelper entityHelper,
            ActivityStreamEntity streamEntity
        ) where T : iActivity, new()
        {
            // When the row does not exist, default(T) is returned, which is null if T is a class,
            // and no account query runs.
            T toReturn = default;
            if (streamEntity.Exists())
            {
                if (!string.IsNullOrEmpty(streamEntity.ObjData))
                {
                    toReturn = JsonConvert.DeserializeObject<T>(streamEntity.ObjData);
                }
                else
                {
                    // With no stored JSON, a fresh T is used so that SetEntity and the account
                    // lookup still apply.
                    toReturn = new T();
                }

                toReturn.SetEntity(streamEntity);

                var accountProjection = EntityProjector<CmsAccountModel>.CreateFromModel();
                var accountOptions = new Query().SetTable(AccountFields.Table)
                    .AddCondition(AccountFields.Id == streamEntity.FkAccount)
                    .AddGroupingAndFields(accountProjection);
                // FirstOrDefault leaves Account null when no account has the row's FkAccount id.
                var account = accountProjection.Merge(entityHelper, accountOptions).FirstOrDefault();

                toReturn.Account = account;
            }

            return toReturn;
        }
    }
    #endregion
}

namespace QuaraNo.Cms.Notify.Example
{
    [CmsNotification("642C2CD4-D0AB-4015-A3A0-E6E9FC8D3172", Label = "Example")]
    public class ExampleNotificationModel : CmsNotificationModel
    {
        public ExampleNotificationModel()
            : base() { }
    }
}
