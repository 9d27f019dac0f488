/*
 * Declares a string-in, string-out Encrypt and Decrypt pair for symmetric ciphers.
 */
namespace Velvoto.Sky.Core.Security
{
    public interface ISymmetricEncryptionService
    {
        string Encrypt(string data);
        string Decrypt(string data);
    }
}
