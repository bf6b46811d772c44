/*
 * Shows a singleton terms-and-privacy panel. It loads two web pages and reports through a callback
 * whether both loaded. Show creates the panel from a prefab on first use, then picks the terms
 * URLs for the user's language and starts both page loads. Each load completion is tracked in a
 * shared pending set and a combined success flag, and the accept button stays disabled until the
 * set empties. Accepting invokes the callback and deactivates the panel, which destroys it and
 * clears the singleton, so the next Show builds a fresh panel from the prefab.
 */
using Champion;
using Champion.Util;
using TelteRex;
using TelteRex.Util;
using Evdebex.StringTable;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Champion.UI
{
	public class UITerms : MonoBehaviour
	{
		/// <summary>
		/// Callback given to Show and invoked once by OnAllowTerms with the combined load result.
		/// </summary>
		private Action<bool> onDone;

		[SerializeField]
		private UIButton buttonAccept;

		[SerializeField]
		private UIWebviewWidget webviewTerms;

		[SerializeField]
		private UIWebviewWidget webviewPrivacy;

		private static readonly string PrefabName = "prefabs/ui/panel/termspanel";
		private static UITerms instance;

		/// <summary>
		/// Null-guarded wrapper over the accept button's enabled state; reads false and ignores
		/// writes when no button is assigned.
		/// </summary>
		private bool isButtonEnabled
		{
			get { return buttonAccept != null && buttonAccept.isEnabled; }
			set { if (buttonAccept != null) buttonAccept.isEnabled = value; }
		}

		/// <summary>
		/// If the prefab or the attached component cannot be obtained, Show returns without
		/// activating anything and without ever invoking the callback.
		/// </summary>
		public static void Show(Action<bool> callback)
		{
			if (instance == null)
			{
				var prefab = ResourceManager.Load<GameObject>(PrefabName);

				if (prefab == null)
					return;

				instance = GameObjectUtils.AttatchObject<UITerms>(UIManager.instance.Root, prefab);

				if (instance == null)
					return;
			}

			// Terms are resolved on every call, so a panel that is reused still picks up the
			// current user language.
			NorveVan.NorveVanConfig.Terms terms = Settings<Configuration>.Instance.norveVanConfig.
				GetTerms(MaldivesLocale.userLanguage);

			instance.gameObject.SetActive(true);
			// The callback is stored before loading starts, so it is in place by the time the user
			// can accept.
			instance.onDone = callback;
			instance.SetTermUrl(terms);
		}

		/// <summary>
		/// Resets the per-load state, then starts one load for each assigned webview. The terms
		/// webview gets terms.policy and the privacy webview gets terms.privacy.
		/// </summary>
		private void SetTermUrl(NorveVan.NorveVanConfig.Terms terms)
		{
			// The button is disabled first and re-enabled only by OnLoadComplete once no load is
			// pending.
			isButtonEnabled = false;
			loadingSuccess = true;

			float timeout     = Settings<NetworkSettings>.Instance.TimeoutSeconds;
			int retryCountMax = Settings<NetworkSettings>.Instance.RetryCountMax;

			var items = new UIWebviewWidget[] { webviewTerms, webviewPrivacy };
			var urls  = new string[] { terms.policy, terms.privacy };
			// Both arrays hold two entries, so count is 2; Min keeps the index pairing in range if
			// either list changes length.
			var count = Mathf.Min(items.Length, urls.Length);

			loadings.Clear();

			for (int i = 0; i < count; ++i)
			{
				var webview = items[i];

				if (webview == null)
					continue;

				webview.backButtonEnable = false;

				// The webview is added to the pending set before LoadPage, so a completion that
				// arrives right away still finds and removes it. If neither webview is assigned,
				// no completion arrives and the button is left disabled.
				loadings.Add(webview);

				webview.LoadPage(urls[i], timeout, retryCountMax, OnLoadComplete);
			}
		}

		/// <summary>
		/// Webviews whose page load has started but not yet completed.
		/// </summary>
		private HashSet<UIWebviewWidget> loadings = new HashSet<UIWebviewWidget>();
		/// <summary>
		/// AND of every completed load's result since the last SetTermUrl; starts true.
		/// </summary>
		private bool loadingSuccess;

		private void OnLoadComplete(UIWebviewWidget webview, bool success, string message)
		{
			loadings.Remove(webview);

			// One failure keeps the flag false for the rest of the cycle: terms succeeds and
			// privacy fails gives true & true & false = false.
			loadingSuccess &= success;

			var allComplete = loadings.Count == 0;

			// The button is enabled as soon as both loads finish, whether or not they succeeded;
			// the failure shows up only through loadingSuccess.
			isButtonEnabled = allComplete;
		}

		private void OnDestroy()
		{
			instance = null;
		}

		/// <summary>
		/// Deactivation destroys the panel, and OnDestroy then clears the singleton.
		/// </summary>
		private void OnDisable()
		{
			GameObjectUtils.SafeDestroy(gameObject);
		}

		/// <summary>
		/// Accept handler. When both pages loaded, it first shows a confirmation popup stamped with
		/// today's local date as yyyy-MM-dd. It then reports the load result to the caller and
		/// hides the panel.
		/// </summary>
		public void OnAllowTerms()
		{
			if (loadingSuccess)
			{
				var title = string.Empty;
				var message = string.Empty;
				var ok = StringTable.Instance.GetItem("Common_Confirmation");
				DateTime dataTime = CommonUtil.GetLocalTimeFromUtc(CommonUtil.UTCNow);

				title = StringTable.Instance.GetItem("Common_Terms_Allow_SubTitle_Android");
				message = StringTable.Instance.Format("Common_Terms_Allow_Context_Android",
					dataTime.ToString("yyyy-MM-dd"));

				ShowAlert(title, message, ok);
			}

			if (onDone != null)
				onDone(loadingSuccess);

			// Deactivating triggers OnDisable, which destroys this panel.
			gameObject.SetActive(false);
		}

		private void ShowAlert(string title, string message, string ok)
		{
			UIPopupUtil.ShowCommonPopup(title, message);
		}
	}
}
