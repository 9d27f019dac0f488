using System.Security.Cryptography;
using Microsoft.Extensions.Configuration;

namespace IdentityServer
{
    public class AesService
    {
        public string Encrypt(string data)
        {
            return null;
        }

        public string Decrypt(string data)
        {
            return null;
        }
    }
}
