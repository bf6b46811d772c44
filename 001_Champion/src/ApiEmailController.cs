/*
 * Sends UnityWebRequests from a singleton MonoBehaviour coroutine and shows a wait indicator while
 * each request is in flight. On a network error it shows a yes/no popup. After either button is
 * pressed it re-sends a fresh copy of the request, unless the game is resetting. Otherwise the
 * response body is mapped from JSON into a Result and handed to the caller's callback. OnReset
 * stops every running coroutine, so requests still in flight never reach their callbacks.
 */
using UnityEngine;
using System;
using System.Collections;
using UnityEngine.Networking;
using TelteRex.LitJson;

public class ApiEmailController : MonoSingleton<ApiEmailController>
{
	/// <summary>
	/// Called at most once per successful transfer; network errors are retried rather than reported
	/// to this callback.
	/// </summary>
	public delegate void OnResponse(Result result);

	/// <summary>
	/// Pairs the web request with its callback so the wait indicator can track one object from Add
	/// to Remove.
	/// </summary>
	class Request : Champion.IResponse
	{
		public Request(UnityWebRequest request, OnResponse onResponse)
		{
			this.request = request;
			this.onResponse = onResponse;
		}

		public UnityWebRequest request { get; private set; }
		public OnResponse onResponse { get; private set; }
	}

	public class Result
	{
		public Result()
		{
			// Sentinel value, so a Result built without a response body reports isSuccess as
			// false; only a returned 0 counts as success.
			returnValue = int.MinValue;
		}

		[JsonAttrib(Name = "result")]
		public int returnValue { get; private set; }

		[JsonAttrib(Name = "usn")]
		public long usn { get; private set; }

		public bool isSuccess { get { return returnValue == 0; } }
	}

	public override void OnReset()
	{
		StopAllCoroutines();
	}

	public void Send(UnityWebRequest request, OnResponse onResponse)
	{
		// A buffer handler is needed so that ParseResponse can read the response through
		// downloadHandler.text.
		if (request.downloadHandler == null)
		{
			request.downloadHandler = new DownloadHandlerBuffer();
		}
		StartCoroutine(SendRequest(new Request(request, onResponse)));
	}

	IEnumerator SendRequest(Request request)
	{
		if (request.request == null)
		{
			yield break;
		}

		if (UIWaitResponse.available)
		{
			UIWaitResponse.instance.Add(request, false);
		}

		// The coroutine resumes only after the transfer finishes or fails.
		yield return request.request.Send();

		if (UIWaitResponse.available)
		{
			UIWaitResponse.instance.Remove(request);
		}

		if (request.request.isError)
		{
			// On a network error the coroutine waits until either popup button is pressed,
			// then sends the request again unless the game is being reset.
			yield return ShowRetryPopup();
			if (GameManager.systemReset)
			{
				yield break;
			}
			// A new request object is built instead of sending the finished one again, and Send
			// starts a new coroutine for it, so repeated failures chain one retry after another.
			Send(CloneRequest(request.request), request.onResponse);
		}
		else
		{
			ParseResponse(request);
		}
	}

	/// <summary>
	/// Copies only the URL, method, upload body with its content type, and the Content-Type header;
	/// a fresh buffer receives the new response.
	/// </summary>
	static UnityWebRequest CloneRequest(UnityWebRequest source)
	{
		UploadHandler upload = null;
		if (source.uploadHandler != null && source.uploadHandler.data != null)
		{
			upload = new UploadHandlerRaw(source.uploadHandler.data);
			upload.contentType = source.uploadHandler.contentType;
		}
		UnityWebRequest copy = new UnityWebRequest(source.url, source.method, new DownloadHandlerBuffer(), upload);
		string contentType = source.GetRequestHeader("Content-Type");
		if (!string.IsNullOrEmpty(contentType))
		{
			copy.SetRequestHeader("Content-Type", contentType);
		}
		return copy;
	}

	IEnumerator ShowRetryPopup()
	{
        // Makes sure the popup manager exists before the popup is shown.
        if (!MonoSingleton<UIPopupManager>.available)
        {
            MonoSingleton<UIPopupManager>.instance.Init();
        }

        bool done = false;
        UIPopupActivity.OnClickAction onOK = () =>
        {
            done = true;
        };
        UIPopupActivity.OnClickAction onCancel = () =>
        {
            done = true;
            // Cancel also restarts the app; the waiting coroutine then resumes and checks
            // GameManager.systemReset.
            TelteRexController.Instance.Restart();
        };

        Intent it = new Intent();
        it.AddIntentData<string>("TITLE", Evdebex.Xml.BaseTable<Evdebex.StringTable.LangId, System.Collections.Generic.Dictionary<string, string>, Evdebex.StringTable.StringContainer, Evdebex.StringTable.StringTable>.Instance.GetItem("Popup_NetworkOut_Title"));
        it.AddIntentData<string>("CONTENTS", Evdebex.Xml.BaseTable<Evdebex.StringTable.LangId, System.Collections.Generic.Dictionary<string, string>, Evdebex.StringTable.StringContainer, Evdebex.StringTable.StringTable>.Instance.GetItem("Popup_NetworkOut_Desc"));
        it.AddIntentData<CommonPopupType>("POPUP_TYPE", CommonPopupType.YES_NO);
        it.AddIntentData<UIPopupActivity.OnClickAction>("ON_OK", onOK);
        it.AddIntentData<UIPopupActivity.OnClickAction>("ON_CANCEL", onCancel);
        it.AddIntentData<string>("ON_YES_NAME", Evdebex.Xml.BaseTable<Evdebex.StringTable.LangId, System.Collections.Generic.Dictionary<string, string>, Evdebex.StringTable.StringContainer, Evdebex.StringTable.StringTable>.Instance.GetItem("Popup_NetworkOut_Button_Retry"));
        it.AddIntentData<string>("ON_NO_NAME", Evdebex.Xml.BaseTable<Evdebex.StringTable.LangId, System.Collections.Generic.Dictionary<string, string>, Evdebex.StringTable.StringContainer, Evdebex.StringTable.StringTable>.Instance.GetItem("Popup_NetworkOut_Button_Cancel"));
        it.AddIntentData<string>("YES_COLORID", "Common_Popup_Button_Yes_Color");
        it.AddIntentData<string>("NO_COLORID", "Common_Popup_Button_No_Color");

        UIPopupUtil.ShowCommonPopup(it, true, true);
		// Keeps the caller suspended until one of the two callbacks sets done.
		yield return new WaitUntil(() => { return done; });
	}

	void ParseResponse(Request request)
	{
		// Any exception, whether from JSON mapping or thrown inside the callback, is swallowed
		// here, so malformed JSON means the callback is never invoked.
		try
		{
			if (request.onResponse != null)
			{
				Result result = new Result();
				if (request.request.downloadHandler != null)
				{
					result = JsonMapper.ToObject<Result>(request.request.downloadHandler.text);
				}
				request.onResponse(result);
			}
		}
		catch (Exception)
		{
		}
	}
}
