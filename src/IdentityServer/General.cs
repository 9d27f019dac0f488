/*
 * Empty class whose assembly anchors the loading of the General resource file.
 */
namespace IdentityServer
{
    public class General
    {
    }
}
