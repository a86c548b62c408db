/*
 * Marks a notification model class with an identifier, a label and an optional role. The Guid
 * constructor throws if the bytes are not 16 or the string is not a GUID.
 */
using System;
using QuaraNo.Cms.Authentication;

namespace QuaraNo.Cms.Notify
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class CmsNotificationAttribute : Attribute
    {
        public Guid Uid { get; set; }
        public string Label { get; set; }
        public CmsAuthorizationRoles? Role { get; set; }

        public CmsNotificationAttribute(byte[] b)
        {
            Uid = new Guid(b);
        }

        public CmsNotificationAttribute(string uid)
        {
            Uid = new Guid(uid);
        }
    }
}
