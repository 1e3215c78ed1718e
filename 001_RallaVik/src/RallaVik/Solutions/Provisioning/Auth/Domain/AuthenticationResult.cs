/*
 * Holds a token result in this code's own type, copied field by field from an MSAL
 * AuthenticationResult so that callers need no MSAL types.
 */
using Microsoft.Identity.Client;
using System;
using System.Collections.Generic;
using System.Security.Claims;

namespace RallaVik.Solutions.Provisioning.Auth.Domain
{
    public class AuthenticationResult
    {
        public string AccessToken { get; set; }
        public bool IsExtendedLifeTimeToken { get; set; }
        public string UniqueId { get; set; }
        public DateTimeOffset ExpiresOn { get; set; }
        public DateTimeOffset ExtendedExpiresOn { get; set; }
        public string TenantId { get; set; }
        public Account Account { get; set; }
        public string IdToken { get; set; }
        public IEnumerable<string> Scopes { get; set; }
        public Guid CorrelationId { get; set; }
        public string TokenType { get; set; }
        public string SpaAuthCode { get; set; }
        public ClaimsPrincipal ClaimsPrincipal { get; set; }
        /// <summary>
        /// A ready-made header value. HttpClientFactory builds its own Bearer header from
        /// AccessToken instead of using it.
        /// </summary>
        public string AuthorizationHeader { get; set; }

        public static AuthenticationResult FromMsalAuthenticationResult(Microsoft.Identity.Client.AuthenticationResult msalAuthenticationResult)
        {
            // Scopes and ClaimsPrincipal are assigned as given. Account is converted through
            // Account.FromMsalAccount only when it is non-null. AuthorizationHeader comes from
            // MSAL's CreateAuthorizationHeader, which joins the token type and the access token
            // with a space, e.g. "Bearer " followed by the token. A null argument throws
            // NullReferenceException.
            return new AuthenticationResult
            {
                AccessToken = msalAuthenticationResult.AccessToken,
                IsExtendedLifeTimeToken = msalAuthenticationResult.IsExtendedLifeTimeToken,
                ExpiresOn = msalAuthenticationResult.ExpiresOn,
                ExtendedExpiresOn = msalAuthenticationResult.ExtendedExpiresOn,
                IdToken = msalAuthenticationResult.IdToken,
                Scopes = msalAuthenticationResult.Scopes,
                CorrelationId = msalAuthenticationResult.CorrelationId,
                SpaAuthCode = msalAuthenticationResult.SpaAuthCode,
                ClaimsPrincipal = msalAuthenticationResult.ClaimsPrincipal,
                TokenType = msalAuthenticationResult.TokenType,
                UniqueId = msalAuthenticationResult.UniqueId,
                TenantId = msalAuthenticationResult.TenantId,
                Account = msalAuthenticationResult.Account == null ? null : Account.FromMsalAccount(msalAuthenticationResult.Account),
                AuthorizationHeader = msalAuthenticationResult.CreateAuthorizationHeader()
            };
        }
    }
}
