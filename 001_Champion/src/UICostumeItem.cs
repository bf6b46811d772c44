/*
 * Costume slot view. Set stores either an owned GameItem or bare CostumeItemData, then Invalidate
 * redraws the icon, the rarity label and style and the costume marker, and clears the type label.
 * Subclasses can override each update step. Each step reads ItemData when its widget is assigned,
 * so ItemData must be set first.
 */
using UnityEngine;
using Evdebex.GameItem;
using Champion.UI;
using Evdebex;
using Evdebex.StringTable;

public class UICostumeItem : MonoBehaviour
{
	[SerializeField, Header("Common")] private UITexture texCostumeIcon;
	[SerializeField] private UILabelHelper labelType;

	[SerializeField, Header("Rarity")] private UILabelHelper labelRarity;
	[SerializeField] private string formatRarityName;
	[SerializeField] private UIWidgetStyleController rarityStyle;

	[SerializeField] private GameObject costumeIcon;

	public GameItem Target { get; private set; }
	public CostumeItemData ItemData { get; private set; }

	public virtual void Set(GameItem target)
	{
		Target = target;
		ItemData = target.GetItemData<CostumeItemData>();
		Invalidate();
	}

	public virtual void Set(CostumeItemData itemData)
	{
		// Cleared so no earlier GameItem stays attached to the new data.
		Target = null;
		ItemData = itemData;
		Invalidate();
	}

	public virtual void Invalidate()
	{
		UpdateGearIcon();
		UpdateRarity();
		UpdateCostumeIcon();

		if (labelType != null)
		{
			labelType.DoRefresh(string.Empty);
		}
	}

	protected virtual void UpdateGearIcon()
	{
		if (texCostumeIcon == null)
		{
			return;
		}
		texCostumeIcon.SetTexture(ItemData.iconName);
	}

	protected virtual void UpdateCostumeIcon()
	{
		if (costumeIcon == null)
		{
			return;
		}

		costumeIcon.SetActive(ItemData.IntrudeParts != IntrudePart.None);
		// Dims the icon to half alpha for costumes that the item manager reports as hidden.
		texCostumeIcon.alpha = MonoSingleton<GameItemManager>.instance.IsHideCostume(ItemData.itemID) ? 0.5f : 1f;
	}

	protected virtual void UpdateRarity()
	{
		if (labelRarity != null)
		{
			// The serialized format turns the numeric rarity into a string table key; for example,
			// format Rarity_{0} with rarity 3 gives the key Rarity_3.
			var rarityName = string.Format(formatRarityName, ItemData.rarity);
			var rarityString = StringTable.Instance.GetItem(rarityName);
			labelRarity.DoRefresh(rarityString);
		}

		if (rarityStyle != null)
		{
			var rarityKey = EnumUtil<Rarity>.Instance.GetEnumString((Rarity)ItemData.rarity);
			rarityStyle.Select(rarityKey);
		}
	}
}
