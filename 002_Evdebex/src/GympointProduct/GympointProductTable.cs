/*
 * Loads gym point packs into items keyed by productID and stops at the first repeated id.
 */
using System.Collections.Generic;
using Evdebex.Xml;

namespace Evdebex.GympointProduct
{
	/// <summary>Gym point packs by product id.</summary>
	public class GympointProductTable : BaseTable<int, GympointProduct, GympointProductContainer, GympointProductTable>
	{
		protected override bool Build(ref string message, GympointProductContainer container, bool checkValidity)
		{
			// A missing GympointProduct element gives no packs instead of a null loop.
			foreach (GympointProduct p in container.items ?? new List<GympointProduct>())
			{
				// Checked whatever checkValidity says; the first repeated productID fails the
				// whole build.
				if (items.ContainsKey(p.productID))
				{
					message += string.Format("Build Failed : {0}\n  [Cause: id:{1} is Duplicate!]\n", XmlFileName, p.productID);
					return false;
				}
				items.Add(p.productID, p);
			}
			message += string.Format("Build Success : {0}, {1} items\n", XmlFileName, items.Count);
			return true;
		}

		public override void Release() { items.Clear(); }
	}
}
