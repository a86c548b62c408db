/*
 * Tags a handler class with its identifier and label. The constructor always replaces the empty
 * default, and a malformed GUID string throws.
 */
using System;

namespace QuaraNo.Cms.Notify
{
    [AttributeUsage(System.AttributeTargets.Class, AllowMultiple = false)]
    public class NotificationHandlerAttribute : Attribute
    {
        public Guid Uid { get; set; } = Guid.Empty;
        public string Label { get; set; }

        public NotificationHandlerAttribute(string guid)
        {
            Uid = new Guid(guid);
        }
    }
}
