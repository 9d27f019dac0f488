// Stand-in for Mindscape.Raygun4Net.AspNetCore (not served here): the settings type that the module binds.
namespace Mindscape.Raygun4Net.AspNetCore
{
    public class RaygunSettings
    {
    }
}
