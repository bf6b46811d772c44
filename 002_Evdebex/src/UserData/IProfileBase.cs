/*
 * Read-write profile identity properties; Level is a short, so it holds at most 32767.
 */
namespace Evdebex.UserData
{
    public interface IProfileBase
    {
        long MemberIdx { get; set; }

        string UserName { get; set; }

        short Level { get; set; }

        string Country { get; set; }
    }
}
