/*
 * Shows an event image in a tab, using the clan league URL when the Intent carries
 * IS_CLAN_HELP_POPUP and the champion league URL otherwise. The texture is downloaded into
 * eventTexture. On success it is re-centred and its aspect ratio reset. On failure a pooled
 * network notice is spawned over it with the same URL, and OnDisable returns that notice to the
 * pool.
 */
using Evdebex;
using Evdebex.Common;
using Evdebex.Xml;
using UnityEngine;
using Evdebex.StringTable;
using TelteRex;

/// <summary>
/// 챔피언 타이틀 매기기 설명
/// </summary>
public class UIChampionEventTab : UITabPanel
{
    [SerializeField]
    private UITexture eventTexture;

    private GameObject spawnObject;

    private string cachedUrl;

    protected override void OnEnterPanel(Intent intent)
    {
        if(intent.Contains("IS_CLAN_HELP_POPUP")) {
            cachedUrl = CommonResource.Instance.Resources["TC_CLAN_LEAGUE_EVENT_URL"];
        }
        else {
            cachedUrl = CommonResource.Instance.Resources["TC_CHAMPION_LEAGUE_EVENT_URL"];
        }

        eventTexture.DownloadTexture(this, cachedUrl, OnDownloadTexture);
    }

    void OnDownloadTexture(MaldivesResult result, Texture2D downloadedTexture) {
        if(result.isSuccess) {
            eventTexture.transform.localPosition = Vector3.zero;
            eventTexture.ResetAspectRatio();
        }
        else {
            spawnObject = PoolExtension.Spawn("Etc", "NetworkNotice", eventTexture.gameObject);

            if(null != spawnObject) {
                spawnObject.GetComponent<UINetworkNotice>().SetNoticeInfo(eventTexture, eventTexture, cachedUrl);
                // Toggling it off and then on makes the notice run its enable logic again after
                // SetNoticeInfo has filled it.
                spawnObject.SetActive(false);
                spawnObject.SetActive(true);
            }
        }
    }


    void OnDisable() {
        if(null != spawnObject) {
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
