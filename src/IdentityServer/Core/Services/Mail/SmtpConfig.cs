/*
 * Holds SMTP connection settings and a domain allow-list, and checks a recipient address against
 * that list.
 */
using System;
using System.Linq;

namespace Core.Services.Mail
{
    public class SmtpConfig
    {
        public string Host { get; set; }
        /// <summary>
        /// Used when the configuration gives no port.
        /// </summary>
        public int Port { get; set; } = 25;
        public bool EnableSsl { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public string From { get; set; }

        /// <summary>
        /// Comma-separated domains that mail may go to. Empty allows every domain.
        /// </summary>
        public string AllowedOutgoingDomains { get; set; }

        public bool IsAllowedOutgoingDomain(string email)
        {
            // Example: " a.org, ,b.org" splits to ["a.org", "b.org"]. A value of only commas or
            // spaces yields no entries and so allows every domain.
            var domains = (AllowedOutgoingDomains ?? string.Empty).Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
            if (domains.Length == 0)
            {
                return true;
            }

            var domain = email.Substring(email.LastIndexOf('@') + 1);
            return domains.Any(allowed => string.Equals(allowed, domain, StringComparison.OrdinalIgnoreCase));
        }
    }
}
