/*
 * Tab button visuals that switch between a normal look and a limited look. Each added category is
 * recorded. If any recorded category appears in the serialized limitedCategory list, the limited
 * objects are shown and the normal ones hidden; otherwise the reverse. Null array entries are
 * skipped.
 */
using System.Collections.Generic;
using UnityEngine;
using Evdebex.Shop;

public class UIShopTabButton : MonoBehaviour
{
	[SerializeField]
	private GameObject[] normalObjects;
	[SerializeField]
	private GameObject[] limitedObjects;
	[SerializeField]
	private List<ShopCategory> limitedCategory;

	private List<ShopCategory> category = new List<ShopCategory>();

	private void SetState(bool isLimited)
	{
		for (int i = 0; i < normalObjects.Length; ++i)
		{
			if (normalObjects[i] != null)
			{
				normalObjects[i].SetActive(!isLimited);
			}
		}

		for (int i = 0; i < limitedObjects.Length; ++i)
		{
			if (limitedObjects[i] != null)
			{
				limitedObjects[i].SetActive(isLimited);
			}
		}
	}

	public void AddCategory(ShopCategory newCategory, bool updateState = true)
	{
		category.Add(newCategory);
		// With updateState false, the visuals stay unchanged until a later add passes true.
		if (updateState)
		{
			UpdateState();
		}
	}

	private void UpdateState()
	{
		bool hasLimited = false;
		for (int i = 0; i < category.Count; ++i)
		{
			if (limitedCategory.Contains(category[i]))
			{
				hasLimited = true;
				break;
			}
		}

		SetState(hasLimited);
	}
}
