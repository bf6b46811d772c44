/*
 * Loads an image from a typed path or URL and passes it to a callback supplied in the intent. The
 * path is prefilled from the photo match player being edited, or else from the enemy.
 */
using UnityEngine;
using System.Collections;
using System;

public class UILoadPhotoPopup : UIPopupActivity {
	[SerializeField]
	UIInput input;

	Action<string, Texture2D> onLoadSuccess;
	public override void OnClose(){}

	public override void OnCreate(Intent it)
	{

		if(it.Contains("Callback"))
		{
			onLoadSuccess = (Action<string, Texture2D>)it["Callback"];
		}
			
		if (MonoSingleton<PhotoMatchManager>.instance.isEditingPlayer && MonoSingleton<PhotoMatchManager>.instance.playerData != null )
		{
			input.value = MonoSingleton<PhotoMatchManager>.instance.playerData.imagePath;
		}
		else if ( MonoSingleton<PhotoMatchManager>.instance.enemyData != null )
		{
			input.value = MonoSingleton<PhotoMatchManager>.instance.enemyData.imagePath;
		}

		
	}

	public void OnClickLoad()
	{
		StartCoroutine (Load (input.value));
	}

	IEnumerator Load(string path)
	{
		string texturePath;

		if(path.StartsWith("http") || path.StartsWith ("file://"))
			texturePath = path;
		else 
			texturePath = "file://" + path;

		WWW www = new WWW (texturePath);

		yield return new WaitUntil(() => www.isDone);

		// On a load error no callback runs and the popup stays open. On success the callback
		// receives the path as typed, not the prefixed one.
		if(string.IsNullOrEmpty(www.error))
		{
			if(onLoadSuccess != null)
			    onLoadSuccess(path ,www.texture);

			OnOK ();
		}
	}


}
