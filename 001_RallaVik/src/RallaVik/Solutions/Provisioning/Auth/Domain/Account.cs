/*
 * Copies an MSAL account into a plain Account object and converts its home account id into an
 * AccountId when one is present.
 */
using Microsoft.Identity.Client;
using System;

namespace RallaVik.Solutions.Provisioning.Auth.Domain
{
    public class Account
    {
        public string Username { get; set; }
        public string Environment { get; set; }
        public AccountId HomeAccountId { get; set; }
        /// <summary>
        /// A null msalAccount throws NullReferenceException. A null HomeAccountId gives a null
        /// HomeAccountId, not an empty AccountId.
        /// </summary>
        public static Account FromMsalAccount(IAccount msalAccount)
        {
            return new Account()
            {
                Username = msalAccount.Username,
                Environment = msalAccount.Environment,
                HomeAccountId = msalAccount.HomeAccountId == null ? null : new AccountId
                {
                    Identifier = msalAccount.HomeAccountId.Identifier,
                    ObjectId = msalAccount.HomeAccountId.ObjectId,
                    TenantId = msalAccount.HomeAccountId.TenantId
                }
            };
        }
    }
}
