/*
 * Holds an IP address with a Found flag and the city and country for it.
 */
namespace IdentityServer.Models.Location
{
    public class IpGeolocationModel
    {
        public string IpAddress { get; set; }
        public bool Found { get; set; }
        public string City { get; set; }
        public string Country { get; set; }
    }
}
