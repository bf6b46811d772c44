/*
 * Read-only lookup of strings by ushort index, plus an entry count.
 */
namespace Evdebex.Security
{
	public interface IKeyTable
	{
		string this[ushort param] { get; }
		int Length { get; }
	}
}
