/*
 * Extends EmailTranslationsModel with a year, a base URL and three link strings, Impressum,
 * RechtlicheHinweise and Datenschutz, used as they stand.
 */
namespace IdentityServer.Models.Email
{
    public class FooterDocumentsLinksModel : EmailTranslationsModel
    {
        public int Year { get; set; }
        public string BaseUrl { get; set; }
        public string Impressum { get; set; }
        public string RechtlicheHinweise { get; set; }
        public string Datenschutz { get; set; }
    }
}
