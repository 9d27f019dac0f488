 
namespace IdentityServer
{    
    public class General
    {
        public General()
        {

        }
    }
}
