/*
 * Authorization role enumeration with no members, so only the default value zero exists.
 */
namespace QuaraNo.Cms.Authentication
{
    public enum CmsAuthorizationRoles
    {
    }
}
