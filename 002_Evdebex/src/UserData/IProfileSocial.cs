/*
 * Read-write social profile text: an intro message and a profile image URL.
 */
namespace Evdebex.UserData
{
    public interface IProfileSocial
    {
        string IntroMessage { get; set; }

        string ProfileImageUrl { get; set; }
    }
}
