/*
 * Base popup for glove synthesis results. It reads the main and sub glove from the intent, looks
 * up their table data and puts their icons onto textures found under the animation instance.
 * animationInstance must already be set when OnCreate runs, or the click trigger and glove
 * textures stay unwired. Play starts that animation, and each click on the trigger calls
 * OnNextAnimation, which subclasses override. CreateResultObject destroys any previous result
 * instance before it attaches a new one, so at most one is tracked.
 */
using UnityEngine;
using Evdebex.GameItem;

using Evdebex.Xml;
using Evdebex.Constants;

// 장갑 합성 결과 팝업.
// 장갑 합성 뽑기 팝업과 장갑 칩 사용 장갑 획득 팝업 기능을 구현한다
public class GloveActionResult : UIPopupActivity
{
	[SerializeField] private GameObject _resultobject;

	protected UIEventTrigger _trigger;

	private UITexture _mainGloveTexture;
	private UITexture _subGloveTexture;

	protected GearItem mainGlove;
	protected GearItemData mainGloveData;
	protected GearItem subGlove;
	protected GearItemData subGloveData;

	protected GameObject animationInstance;
	protected GameObject resultInstance;

	public override void OnCreate(Intent it)
	{
		if (animationInstance != null)
		{
			_trigger = animationInstance.GetComponent<UIEventTrigger>();

			_mainGloveTexture = FindGloveTextureObject(animationInstance.gameObject, "main_glove");
			_subGloveTexture = FindGloveTextureObject(animationInstance.gameObject, "sub_glove");

			// The delegate names OnNextAnimation by string, so renaming that method would stop the
			// click from reaching it without any compile error.
			_trigger.onClick.Add(new EventDelegate() { target = this, methodName = "OnNextAnimation" });
		}

		if (it.Contains("MAIN_GLOVE"))
		{
			mainGlove = it["MAIN_GLOVE"] as GearItem;
			mainGloveData = GameItemTable.Instance.GetGear(mainGlove.id);
		}

		if (it.Contains("SUB_GLOVE"))
		{
			subGlove = it["SUB_GLOVE"] as GearItem;
			subGloveData = GameItemTable.Instance.GetGear(subGlove.id);
		}

		// Either argument may be null when its intent key was absent, and SetGloveTexture then
		// leaves that texture unchanged.
		SetGloveTexture(mainGloveData, subGloveData);

		SetOnOK(it);
		SetOnCancel(it);
	}

	private UITexture FindGloveTextureObject(GameObject rootObj, string findName)
	{
		var tr = rootObj.transform.Find(findName);
		if (tr == null)
			return null;

		return tr.GetComponent<UITexture>();
	}

	protected void SetGloveTexture(GearItemData mainGlove, GearItemData subGlove)
	{
		if (_mainGloveTexture != null && mainGlove != null) { _mainGloveTexture.mainTexture = mainGlove.GetResourceIcon(); }

		if (_subGloveTexture != null && subGlove != null) { _subGloveTexture.mainTexture = subGlove.GetResourceIcon(); }
	}

	//abstract 함수는 유니티 에디터 타입 체크에 걸려서 virtual

	protected virtual void OnNextAnimation()
	{
		throw new System.NotImplementedException("must implement OnNextAnimation Method");
	}

	protected void Play()
	{
		// Play does nothing unless the instance exists and carries an Animation component.
		if (animationInstance != null && animationInstance.GetComponent<Animation>() != null)
		{
			SetPopupDepth(500);
			animationInstance.SetActive(true);
			animationInstance.GetComponent<Animation>().Play();
		}
	}

	protected T CreateResultObject<T>() where T : MonoBehaviour
	{
		if (resultInstance != null)
			GameObjectUtils.SafeDestroy(resultInstance);

		T comp = GameObjectUtils.AttatchObject<T>(transform, _resultobject);
		resultInstance = comp.gameObject;
		return comp;
	}

	protected T CreateResultObject<T>(string prefabName) where T : MonoBehaviour
	{
		if (resultInstance != null)
			GameObjectUtils.SafeDestroy(resultInstance);

		// For example, prefabName "Result" loads "Prefabs/UI/popups/Result" from Resources.
		string resourcePath = string.Format("Prefabs/UI/popups/{0}", prefabName);

		System.Object result = Resources.Load(resourcePath);
		GameObject prefab = result as GameObject;

		T comp = GameObjectUtils.AttatchObject<T>(transform, prefab);
		resultInstance = comp.gameObject;
		return comp;
	}

	public override void OnClose()
	{
	}
}
