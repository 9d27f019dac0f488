/*
 * Pairs a client Id with its secret.
 */
namespace IdentityServer.Models.Client
{
    public class ClientModel
    {
        public string Id { get; set; }
        public string Secret { get; set; }
    }
}
