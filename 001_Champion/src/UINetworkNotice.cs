/*
 * Sizes a notice widget, its text and its background to the BoxCollider found in the parents of a
 * given target. SetNoticeInfo stores the target and the URL and then resizes the notice at once.
 */
using UnityEngine;

public class UINetworkNotice : MonoBehaviour 
{
	[SerializeField]
	private string poolName;
	[SerializeField]
	private UISprite noticeSprite;
	[SerializeField]
	private UISprite backSprite;
	[SerializeField]
	private UILabel noticeText;

	private MonoBehaviour target;
	private UITexture targetTexture;
	private string targetUrl;
	
	/// <summary>
	/// targetScript must not be null, because Refresh reads its gameObject.
	/// </summary>
	public void SetNoticeInfo(MonoBehaviour targetScript, UITexture targetTex, string url)
	{
		target = targetScript;
		targetTexture = targetTex;
		targetUrl = url;
		Refresh();
	}
	
	private void OnEnable()
	{
		UIWidget widget = GetComponent<UIWidget>();
		if(widget != null)
		{
			widget.Invalidate(true);
		}
	}
	
	/// <summary>
	/// For example, a 400×120 collider makes the widget 350×120. Text that is 500 wide is cut to
	/// 350, and the background becomes 370 wide, 20 more than the text.
	/// </summary>
	private void Refresh()
	{
		BoxCollider collider = NGUITools.FindInParents<BoxCollider>(target.gameObject);
		UIWidget widget = GetComponent<UIWidget>();

		if(collider != null && widget != null)
		{

			int width = (int)collider.size.x - 50;
			widget.width = width;
			widget.height = (int)collider.size.y;

			noticeText.AssumeNaturalSize();
			noticeText.width = noticeText.width > width ? width : noticeText.width;

			backSprite.width = noticeText.width + 20;
			backSprite.height = noticeText.height + 20;
		}
	}

	public void OnNoticeClick()
	{

	}
}
