/*
 * Entity for a row of the account notification table, linking an account to a payload type and a
 * handler by their identifiers.
 */
using System;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Notify.Entities
{
    public class CmsAccountNotifyEntity : EntityBase
    {
        public CmsAccountNotifyEntity()
            : base(CmsAccountNotifyFields.Table)
        { }

        public uint Id
        {
            // Each property reads through GetValue and writes through the base indexer, keyed by
            // the matching field from CmsAccountNotifyFields. Id is non-nullable, while the other
            // columns may be null.
            get => GetValue<uint>(CmsAccountNotifyFields.Id.Field);
            set => base[CmsAccountNotifyFields.Id.Field] = value;
        }

        public uint? FkAccount
        {
            get => GetValue<uint?>(CmsAccountNotifyFields.FkAccount.Field);
            set => base[CmsAccountNotifyFields.FkAccount.Field] = value;
        }

        public Guid? PayloadUid
        {
            get => GetValue<Guid?>(CmsAccountNotifyFields.PayloadUid.Field);
            set => base[CmsAccountNotifyFields.PayloadUid.Field] = value;
        }

        public Guid? HandlerUid
        {
            get => GetValue<Guid?>(CmsAccountNotifyFields.HandlerUid.Field);
            set => base[CmsAccountNotifyFields.HandlerUid.Field] = value;
        }

        public DateTime? DateModified
        {
            get => GetValue<DateTime?>(CmsAccountNotifyFields.DateModified.Field);
            set => base[CmsAccountNotifyFields.DateModified.Field] = value;
        }
    }
}
