/*
 * Shows a notice image downloaded from a URL, together with its start and end dates; a failed
 * download puts a pooled network notice over the image.
 */
using System;
using UnityEngine;
using Champion.UI;

public class UIWebImageEvent : UITabActivity 
{
	[SerializeField]
	private UITexture ImageTexture;

	[SerializeField]
	private UILabelHelper LabelTerm;


	private DateTime startTime;
	private DateTime endTime;

	private GameObject spawnObject;

	private string ImageUrl;

	public override void OnClose()
	{
		

	} 

	public override void OnEnterPanel()
	{
	}

	public override void OnLeavePanel()
	{
	}

	public override void init()
	{
		base.init();

		object obEndTime = Parcel["END_DATE"];
		object obStartTime = Parcel["START_DATE"];
		Evdebex.Event.GameEventWeb notice = Parcel["NOTICEBORADEVENT"] as Evdebex.Event.GameEventWeb;

		// Both dates are read by converting the parcel values to text and parsing them, so they
		// must be in a form DateTime.Parse accepts, or a FormatException is thrown.
		endTime = DateTime.Parse(obEndTime.ToString());
		startTime = DateTime.Parse(obStartTime.ToString());
		ImageUrl = notice.image_url;

		TextureExtensions.DownloadTexture(ImageTexture, this, ImageUrl, OnDownloadTexture, true);

		SetUI();

	}

	private void SetUI()
	{
		LabelTerm.DoRefresh (new object[] { startTime.Year.ToString(), startTime.Month.ToString(), startTime.Day.ToString(),
			endTime.Year.ToString(), endTime.Month.ToString(), endTime.Day.ToString() });
	}

	private void OnDownloadTexture(TelteRex.MaldivesResult result, Texture2D downloadedTexture)
	{
		if (result.isSuccess)
		{
			ImageTexture.transform.localPosition = Vector3.zero;
			ImageTexture.ResetAspectRatio();
		}
		else
		{
			spawnObject = PoolExtension.Spawn("Etc", "NetworkNotice", ImageTexture.gameObject);
			if (spawnObject != null)
			{
				spawnObject.GetComponent<UINetworkNotice>().SetNoticeInfo (ImageTexture, ImageTexture, ImageUrl);

				// Toggling off and then on makes the notice's components run OnDisable and
				// OnEnable again after SetNoticeInfo, even if the pooled object came back already
				// active.
				spawnObject.SetActive(false);
				spawnObject.SetActive(true);
			}
		}
	}
}
