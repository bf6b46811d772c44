/*
 * Read-write league score, stored as a 64-bit long.
 */
namespace Evdebex.UserData
{
    public interface IProfileLeague
    {
        long Score { get; set; }
    }
}
