/*
 * One profile picture cell in the selection popup, filled through Set by the popup's recycling
 * scroll view. Set stores the table entry and marks it owned if the inventory holds it or it is
 * given by default. It then shows either the lock or the name, and decides whether this cell
 * carries the equipped mark by comparing the entry with the player's thumbnail URL. The popup's
 * static equipItem is kept pointing at the cell with that mark. Select reports to the popup, which
 * removes the highlight from the previous cell.
 */
using TelteRex;
using Evdebex;
using Evdebex.ProfileItem;
using Evdebex.Xml;
using UnityEngine;


public class UIProfileSelectItem : MonoBehaviour {

	#region variable
		[SerializeField]
		GameObject		objSelected;
		[SerializeField]
		GameObject		objLock;
		[SerializeField]
		GameObject		objEquipment;
		[SerializeField]
		UILabelHelper	itemName;
		[SerializeField]
		UITexture		iconTexture;
                
		public ProfileItemData tableData { get; private set; }
		public bool isOwn { get; private set; }		
	#endregion

	#region Builtin Methods
	private void Awake()
	{
		objLock.SetActive(false);
		objSelected.SetActive(false);
		objEquipment.SetActive(false);

		Deselect();
	}

	#endregion

	#region Public Methods
	public void Refresh()
	{
		Set(tableData);
	}

	public void Set(ProfileItemData tableData)
	{
		this.tableData = tableData;
        isOwn = MaldivesInventory.IsOwnItem(tableData.itemID) || tableData.GiveDefault;
		if (isOwn)
		{
			SetUnLock();
		}

        if(!isOwn)
        {
			SetLock();
        }

		// An empty thumbnail, or one with the Facebook image-host prefix, counts as the default
		// profile, so only the default entry shows as equipped.
		if(string.IsNullOrEmpty(MonoSingleton<PCDataManager>.instance.ThumbnailUrl) ||
		   MonoSingleton<PCDataManager>.instance.ThumbnailUrl.StartsWith("https://platform-lookaside.fbsbx.com/"))
		{
			objEquipment.SetActive(tableData.isDefaultProfile);
        }
		else
		{
			objEquipment.SetActive(tableData.Img == MonoSingleton<PCDataManager>.instance.ThumbnailUrl);			
		}
		
		// The default thumbnail shows until a picture load replaces it.
		iconTexture.mainTexture = MonoSingleton<Constants>.instance.defaultThumbnail;
		if(tableData.isDefaultProfile)
		{
			// The default entry shows the linked Facebook picture and stores its URL in
			// defaultProfileURL, which the popup sends when this entry is chosen.
			if(GameService.isLogin && GameService.IsLinked(Evdebex.GameAuth.PlatformType.Facebook))
			{
				Champion.SocialPlatforms.Facebook.GetProfileName((string profileURL) =>
				{
					ProfilePictureService.defaultProfileURL = profileURL;
					iconTexture.SetProfilePicture(this, profileURL);
				});
			}
			else
			{
				iconTexture.mainTexture = MonoSingleton<Constants>.instance.defaultThumbnail;
			}
		}
		else
		{
			iconTexture.SetProfilePicture(this, tableData.Img);
		}

        // Recycled cells can change entry, so a cell that no longer shows the mark gives up its
        // place in equipItem.
        if (objEquipment.activeSelf)
        {
			UIProfileSelectPopup.equipItem = this;
        }
        else if (UIProfileSelectPopup.equipItem == this)
        {
			UIProfileSelectPopup.equipItem = null;
        }

	}

	private void SetLock()
	{
		objLock.SetActive(true);
		// Locked cells show how to acquire the item; unlocked cells show its name.
		itemName.StringId = tableData.AcquireDesc;
		itemName.DoRefresh();
	}

	private void SetUnLock()
	{
		objLock.SetActive(false);
		itemName.StringId = tableData.ImgName;
		itemName.DoRefresh();
	}

	#endregion

	#region UI Event
	public void OnClick()
	{
		Select();
	}
	#endregion
                
	#region Private Methods
	public void Select()
	{
        objSelected.SetActive(true);

		UIProfileSelectPopup.OnItemSelect(this);
	}

	public void Deselect()
	{
		objSelected.SetActive(false);
	}

	/// <summary>
	/// Moves the equipped mark from the registered cell, if any, to this one.
	/// </summary>
	public void Equip()
	{
        if(UIProfileSelectPopup.equipItem != null)
        {
			UIProfileSelectPopup.equipItem.DeEquip();
        }
        
        UIProfileSelectPopup.equipItem = this;
		objEquipment.SetActive(true);

	}

	/// <summary>
	/// Equip calls this on the previous holder while equipItem still points at that holder, so the
	/// holder's own mark is cleared.
	/// </summary>
	private void DeEquip()
	{
		if(UIProfileSelectPopup.equipItem == null)
        {
        	return;	
        }
        UIProfileSelectPopup.equipItem.objEquipment.SetActive(false);		
	}

    #endregion
		
}
