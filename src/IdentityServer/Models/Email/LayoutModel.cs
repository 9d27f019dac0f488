/*
 * Adds a Body string to the translated email fields of EmailTranslationsModel.
 */
namespace IdentityServer.Models.Email
{
    public class LayoutModel : EmailTranslationsModel
    {
        public string Body { get; set; }
    }
}
