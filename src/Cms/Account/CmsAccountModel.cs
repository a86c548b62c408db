/*
 * Holds an account's id and email, each tagged with the account field it maps from.
 */
using QuaraNo.Cms.Entities;

namespace QuaraNo.Cms.Account
{
    public class CmsAccountModel
    {
        [AccountField(AccountFieldIndex.Id)]
        public uint Id { get; set; }

        [AccountField(AccountFieldIndex.Email)]
        public string Email { get; set; }
    }
}
