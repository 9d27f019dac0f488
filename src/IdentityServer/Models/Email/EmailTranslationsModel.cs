using System.Collections.Generic;

namespace IdentityServer.Models.Email
{
    /// <summary>
    /// Base of every e-mail template model: the translations the template reads, and the subject
    /// and receivers of the mail.
    /// </summary>
    public class EmailTranslationsModel
    {
        public TranslationDictionary Translations { get; set; }
        public string Subject { get; set; }
        public IEnumerable<string> Receivers { get; set; }
    }
}
