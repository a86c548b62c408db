using QuaraNo.Cms.Account;
using QuaraNo.Cms.Entities;

namespace QuaraNo.Cms.Activities
{
    /// <summary>
    /// An activity stored as JSON in an activity_stream row.
    /// </summary>
    public interface iActivity
    {
        CmsAccountModel Account { get; set; }
        void SetEntity(ActivityStreamEntity entity);
    }

    /// <summary>
    /// Extended by GetActivityFromData in QuaraNo.Cms.Notify.Extensions.
    /// </summary>
    public interface ICmsActivitiesService
    {
    }

    public class CmsActivitiesService : ICmsActivitiesService
    {
    }
}
