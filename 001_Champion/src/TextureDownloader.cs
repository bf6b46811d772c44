using System.Collections;
using System.Collections.Generic;
using TelteRex;
using UnityEngine;

/// <summary>
/// Downloads pictures by URL (profile pictures, event banners) once each, keeps them by URL and
/// puts them on the asking texture. Pictures stored encrypted are not decoded here: the request
/// ends with an error and the texture keeps what it shows.
/// </summary>
public static class TextureDownloader
{
	public delegate void OnActionResult(MaldivesResult result, Texture2D texture);

	static readonly Dictionary<string, Texture2D> cache = new Dictionary<string, Texture2D>();
	static Runner runner;

	class Runner : MonoBehaviour
	{
	}

	public static void DownloadUITexture(UITexture target, string url, bool encrypt, OnActionResult result, bool tween = true)
	{
		Download(url, encrypt, (r, texture) =>
		{
			if (r.isSuccess && target != null)
				target.mainTexture = texture;
			if (result != null)
				result(r, texture);
		});
	}

	public static void DownloadTexture2D(Texture2D target, string url, bool encrypt, OnActionResult result)
	{
		Download(url, encrypt, result);
	}

	/// <summary>Forgets every kept picture.</summary>
	public static void ClearAll()
	{
		cache.Clear();
	}

	static void Download(string url, bool encrypt, OnActionResult result)
	{
		Texture2D texture;
		if (cache.TryGetValue(url, out texture))
		{
			if (result != null)
				result(MaldivesResult.CreateSuccess(), texture);
			return;
		}
		if (encrypt)
		{
			if (result != null)
				result(MaldivesResult.CreateError(MaldivesResult.ErrorLevel.ERROR, MaldivesResult.ErrorTag.CLIENT, -1, "encrypted picture"), null);
			return;
		}
		if (runner == null)
		{
			GameObject go = new GameObject("TextureDownloader");
			Object.DontDestroyOnLoad(go);
			runner = go.AddComponent<Runner>();
		}
		runner.StartCoroutine(Fetch(url, result));
	}

	static IEnumerator Fetch(string url, OnActionResult result)
	{
		WWW www = new WWW(url);
		yield return www;
		Texture2D texture = string.IsNullOrEmpty(www.error) ? www.texture : null;
		if (texture != null)
			cache[url] = texture;
		if (result != null)
			result(texture != null
				? MaldivesResult.CreateSuccess()
				: MaldivesResult.CreateError(MaldivesResult.ErrorLevel.ERROR, MaldivesResult.ErrorTag.NETWORK, -1, www.error), texture);
	}
}
