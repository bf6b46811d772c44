/*
 * Fills a lazily created singleton key-value table from the resource list carried in the intent,
 * and Init replaces any earlier contents.
 */
using System.Collections.Generic;

using UnityEngine;
using Evdebex.Xml;

using TelteRex.Util;
using TelteRex.LitJson;

public class CommonResource : TelteRex.MaldivesBase<CommonResource>
{
	#region Fields
	private Dictionary<string, string> _resources = new Dictionary<string, string>();
	#endregion Fields

	#region Properties
	public Dictionary<string, string> Resources { get { return _resources; } }
	#endregion Properties

	public override void Init(Intent it)
	{
		base.Init(it);
		_resources.Clear();
		// If the intent entry is missing or of another type, the as-cast gives null and Count then
		// throws; a repeated ItemKey makes Add throw.
		var list = it["RESOURCE_LIST"] as List<Evdebex.Resource.ResourceItem>;
		for(int i = 0; i < list.Count; ++i)
		{
			_resources.Add(list[i].ItemKey, list[i].ItemValue);
		}
	}
}
