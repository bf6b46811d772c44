/*
 * Shows a league information image in a tab. On entry it takes a URL from the common resource
 * table: the clan entry when the intent has "IS_CLAN_HELP_POPUP", otherwise the champion entry. It
 * then downloads that URL into the texture. A failed download spawns a pooled network notice under
 * the texture, and OnDisable returns that notice to the pool.
 */
using TelteRex;
using UnityEngine;

public class UIChampionLeagueInfoTab : UITabPanel
{
	[SerializeField]
	private UITexture _leagueInfoTexture;

	private GameObject spawnObject;

	/// <summary>
	/// Kept from OnEnterPanel so the failure handler can give the same URL to the notice.
	/// </summary>
	private string cachedUrl;

	protected override void OnEnterPanel(Intent intent)
	{
		if (intent.Contains("IS_CLAN_HELP_POPUP"))
		{
			cachedUrl = MaldivesBase<CommonResource>.Instance.Resources["TC_CLAN_LEAGUE_INFO_URL"];
		}
		else
		{
			cachedUrl = MaldivesBase<CommonResource>.Instance.Resources["TC_CHAMPION_LEAGUE_INFO_URL"];
		}
		_leagueInfoTexture.DownloadTexture(this, cachedUrl, OnDownloadTexture, true);
	}

	private void OnDownloadTexture(MaldivesResult result, Texture2D downloadedTexture)
	{
		if (result.isSuccess)
		{
			// Centres the texture and resizes it to the downloaded image's proportions.
			_leagueInfoTexture.transform.localPosition = Vector3.zero;
			_leagueInfoTexture.ResetAspectRatio();
		}
		else
		{
			spawnObject = PoolExtension.Spawn("Etc", "NetworkNotice", _leagueInfoTexture.gameObject);
			if (spawnObject != null)
			{
				spawnObject.GetComponent<UINetworkNotice>().SetNoticeInfo(_leagueInfoTexture, _leagueInfoTexture, cachedUrl);
				// Turning the object off and on makes its OnEnable run again, even when the pooled
				// object was already active.
				spawnObject.SetActive(false);
				spawnObject.SetActive(true);
			}
		}
	}

	private void OnDisable()
	{
		if (spawnObject != null)
		{
			MonoSingleton<PoolExtension>.instance.DespawnEffect("Etc", spawnObject);
			spawnObject = null;
		}
	}

	protected override void OnLeavePanel()
	{
	}

	protected override void OnClose()
	{
	}
}
