/*
 * Starts at Common = 1, so ko is 2 and ar is 17, and the default value 0 matches no name.
 */
namespace NorveVan
{
	public enum Lang
	{
		Common = 1,
		ko,
		en,
		vi,
		id,
		zh_cn,
		zh_tw,
		ja,
		fr,
		de,
		it,
		pt,
		tr,
		es,
		th,
		ru,
		ar,
	}
}
