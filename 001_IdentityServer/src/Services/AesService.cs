namespace IdentityServer.Services
{
    using System.Security.Cryptography;
    using IdentityServer.Models;
    using Microsoft.Extensions.Options;

    /// <summary>
    /// Thin wrapper over PELDAFENCrypto string encryption.
    /// </summary>
    public class AesService
    {
        public string Encrypt(string data)  //Encriptar
        {
            return PELDAFENCrypto.EncryptString(data);
        }

        public string Decrypt(string data) //Desencriptar
        {
            return PELDAFENCrypto.DecryptString(data);
        }
    }
}
