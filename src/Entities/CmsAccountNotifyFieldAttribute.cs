/*
 * Attribute that points a property at one field of the account notification table by enum index.
 * The Field getter maps that index to the field descriptor in CmsAccountNotifyFields.
 */
using System;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Notify.Entities
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
    public class CmsAccountNotifyFieldAttribute : EntityFieldReferenceAttribute
    {
        #region constructors
        public CmsAccountNotifyFieldAttribute(CmsAccountNotifyFieldIndex field)
        {
            FieldIndex = field;
        }
        #endregion

        #region properties
        public CmsAccountNotifyFieldIndex FieldIndex { get; set; }

        public override iEntityField Field
        {
            get
            {
                // Id (1) through DateModified (5) each return their field descriptor. Any other
                // value, such as 0 or 6, falls to default and returns null.
                switch (FieldIndex)
                {
                    case CmsAccountNotifyFieldIndex.Id:
                        return CmsAccountNotifyFields.Id;
                    case CmsAccountNotifyFieldIndex.FkAccount:
                        return CmsAccountNotifyFields.FkAccount;
                    case CmsAccountNotifyFieldIndex.PayloadUid:
                        return CmsAccountNotifyFields.PayloadUid;
                    case CmsAccountNotifyFieldIndex.HandlerUid:
                        return CmsAccountNotifyFields.HandlerUid;
                    case CmsAccountNotifyFieldIndex.DateModified:
                        return CmsAccountNotifyFields.DateModified;
                    default:
                        return null;
                }
            }
        }
        #endregion
    }

    [EnumEntityFieldReference(typeof(CmsAccountNotifyFields))]
    public enum CmsAccountNotifyFieldIndex
    {
        /// <summary>
        /// The enum starts at 1, so default(CmsAccountNotifyFieldIndex), which is 0, matches no
        /// field.
        /// </summary>
        Id = 1,
        FkAccount,
        PayloadUid,
        HandlerUid,
        DateModified
    }
}
