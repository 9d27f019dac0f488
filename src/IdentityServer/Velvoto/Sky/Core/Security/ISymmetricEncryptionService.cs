namespace Velvoto.Sky.Core.Security
{
    /// <summary>
    /// Contract for reversible string encryption with a shared key; Decrypt is expected to return
    /// the original text given Encrypt's output.
    /// </summary>
    public interface ISymmetricEncryptionService
    {
        /// <summary>
        /// Zasifruje predany retezec.
        /// </summary>
        /// <param name="data">Retezec, ktery chceme zasifrovat.</param>
        /// <returns>Novy zasireovany retezec.</returns>
        public string Encrypt(string data);

        /// <summary>
        /// Desifruje predany retezec.
        /// </summary>
        /// <param name="data">Retezec, ktery chceme odeifrovat.</param>
        /// <returns>Desifrovany retezec.</returns>
        public string Decrypt(string data);
    }
}
