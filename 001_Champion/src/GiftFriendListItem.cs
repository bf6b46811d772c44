/*
 * Shows one friend as a selectable row in a gift list. Init stores the listener and profile, links
 * the drag handler to the scroll view, clears the selection, and fills in the picture, flag, name
 * and message. OnSelected then passes the profile to the listener and marks the row.
 */
using UnityEngine;
using Evdebex;
using Evdebex.Friend;
using Evdebex.Xml;
using Evdebex.StringTable;

public class GiftFriendListItem : MonoBehaviour {

	[SerializeField] string soundNameSelected;
	[SerializeField] string backgroundDefault;
	[SerializeField] string backgroundSelected;

	[SerializeField] UITexture profileImage;
	[SerializeField] UISprite nationalityImage;
    [SerializeField]
    UILabelHelper userName;
    [SerializeField]
    UILabelHelper userMessage;
	[SerializeField] GameObject iconSelected;
	[SerializeField] UISprite backgroundImage;
	[SerializeField] UIDragScrollView dragScrollView;

	protected FriendProfileData profile;
	protected GameObject listener;

	protected bool _selected = false;
	/// <summary>
	/// Setting this also toggles the check icon and swaps the background sprite, so the row's look
	/// always matches the flag.
	/// </summary>
	public bool selected
	{
		get { return _selected; }
		protected set
		{
			_selected = value;
			
			if (iconSelected != null)
			{
				iconSelected.SetActive(value);
			}

			if (backgroundImage != null)
			{
				backgroundImage.spriteName = value ? backgroundSelected : backgroundDefault;
			}
		}
	}

	public void Init(GameObject listener,UIScrollView scrollView, FriendProfileData profile)
	{
		this.listener = listener;
		this.profile = profile;


		if (dragScrollView != null)
		{
			dragScrollView.scrollView = scrollView;
		}

		// Clears any mark a reused row may still carry.
		selected = false;

		this.SetThumbnailImage(profileImage, profile);
		nationalityImage.SetFlagImage(profile.Country);

		if (userName!= null)
		{
            userName.Text = profile.UserName;
		}

		if(userMessage != null)
		{
            userMessage.Text = profile.IntroMessage;
		}
	}

	public void OnSelected()
	{
		if (listener == null)
		{
			return;
		}

		// The message is sent before selected is set, so a clear that reaches this row during the
		// call is overridden, and the row stays marked.
		listener.SendMessage("OnFriendSelected", profile);
		selected = true;
	}

	void OnFriendSelected()
	{
		selected = false;
	}
}
