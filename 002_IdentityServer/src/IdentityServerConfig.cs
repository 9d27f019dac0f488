/*
 * Settings classes filled by configuration binding; Startup binds the IdentityServer section into
 * IdentityServerConfig and registers that one instance as a singleton. DbConfig, Credentials and
 * ClientConfig group connection strings, logins and per-client settings, and ClientConfig splits
 * its semicolon-separated URI strings into arrays on every read.
 */
using System;

namespace IdentityServer;

public class Credentials
{
    public string UserName { get; set; }
    public string Password { get; set; }
}

public class DbConfig
{
    public string ConnectionString { get; set; }
}

public class ClientConfig
{
    public string ClientId { get; set; }
    public string ClientSecret { get; set; }
    public int AccessTokenLifetime { get; set; }
    public string RedirectUris { get; set; }
    public string PostLogoutRedirectUris { get; set; }
    /// <summary>
    /// Each read splits anew and keeps empty entries, so "a;b;" gives ["a", "b", ""]; a null
    /// RedirectUris makes the read throw NullReferenceException.
    /// </summary>
    public string[] RedirectUriList => RedirectUris.Split(';');
    public string[] PostLogoutRedirectUriList => PostLogoutRedirectUris.Split(';');
}

public class IdentityServerConfig
{
    /// <summary>
    /// Startup takes ConnectionString from each of these four for one Npgsql DbContext apiece:
    /// IdentityDbContext, HupDbContext, then the IdentityServer configuration and persisted-grant
    /// contexts.
    /// </summary>
    public DbConfig DbConfig { get; set; }
    public DbConfig HupDbConfig { get; set; }
    public DbConfig ConfigurationStoreDbConfig { get; set; }
    public DbConfig OperationalStoreDbConfig { get; set; }
    public string CookieCulture { get; set; }
    public string Issuer { get; set; }
    public string ValidAudience { get; set; }
    public string PrivateKey { get; set; }
    public string PublicKey { get; set; }
    public string ClientId { get; set; }
    public string ClientSecret { get; set; }
    public string VelvotoConnectionString { get; set; }
    public int AccessTokenLifetime { get; set; }
    public int RefreshTokenLifetime { get; set; }
    public Credentials InitializerUser { get; set; }
    public string MfaTotpLabel { get; set; }
    public string AtlantoClientUrl { get; set; }
    public string AtlantoApiUrl { get; set; }
    public int MfaSetupSleepDays { get; set; }
    public int MfaDeviceRememberDays { get; set; }
    public string DefaultReturnPath { get; set; }
    public string AllowedOrigins { get; set; }
    public ClientConfig InboundApiClientConfig { get; set; }
    public int SessionTimeoutMinutes { get; set; }
    public Credentials PELDAFENExternalSourceUser { get; set; }
    public bool DeactivateUserForOutgoingDomainFilter { get; set; }
    public string GoogleTagManagerId { get; set; }
    public ClientConfig MobileAppClientConfig { get; set; }
}
