/*
 * Holds the three string parts of an account's home id, filled by Account.FromMsalAccount.
 */
namespace RallaVik.Solutions.Provisioning.Auth.Domain
{
    public class AccountId
    {
        public string Identifier { get; set; }
        public string ObjectId { get; set; }
        public string TenantId { get; set; }
    }
}
