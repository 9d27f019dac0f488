namespace IdentityServer.Models.Email
{
    /// <summary>
    /// Where the sign-in came from, as shown in the device-login mail.
    /// </summary>
    public class MfaDeviceRequestInfoModel
    {
        public string IPAddress { get; set; }
        public string ApproximateLocation { get; set; }
        public string OS { get; set; }
        public string Browser { get; set; }
        public string Language { get; set; }
    }
}
