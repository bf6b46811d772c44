/*
 * Lists the product kinds; None has value 0, so it is the default.
 */
namespace Evdebex.Crm
{
	public enum CrmProductType
	{
		None,
		CRM,
		SUBSCRIPTION
	}
}
