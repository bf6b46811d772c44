/*
 * Keeps one shared rank tooltip in static fields: the first OnToolTipStart loads it under the
 * given parent, later calls reset and fade it in, OnGloveRelease fades it out, and OnDestroy
 * clears the statics so the next start creates it again.
 */
using UnityEngine;
using Evdebex;
using Evdebex.Xml;
using Evdebex.StringTable;

public class UIRankToolTip : MonoBehaviour {

	private static UIRankToolTip _instance = null;
	private static UIPanel _panelCache;
	private static UIPanel _parentPanel;

	[SerializeField]
	private float _offsetX;
	[SerializeField]
	private float _offsetY;

	public static void ToolTipDestory()
	{
		if( _instance == null || _instance.gameObject == null )
		{
			return;
		}

		GameObjectUtils.SafeDestroy( _instance.gameObject );
	}


	public static void OnToolTipStart( GameObject parent )
	{
		if( _instance == null )
		{
			// Created only once; later calls with another parent reuse the existing instance where
			// it already is.
			_parentPanel = NGUITools.FindInParents<UIPanel>(parent);
			_instance = GameObjectUtils.AttatchObject<UIRankToolTip>( parent.transform, (GameObject) Resources.Load( "Prefabs/UI/UIItems/RankToolTip" ) );
			_panelCache = _instance.GetComponent<UIPanel>();
		}

		if( _instance == null )
		{
			return;
		}

		// A zero-time tween to alpha 0 restarts the fade from transparent before the 0.2 second
		// fade in.
		TweenAlpha.Begin( _instance.gameObject, 0f, 0f ); //Reset

		if( _parentPanel != null )
		{
			// Drawn 50 depth above the parent panel so it stays on top.
			_panelCache.depth = _parentPanel.depth + 50;
			_panelCache.SetDirty();
		}

		// Example: offsets 10 and -5 place it at local (10, -5, 0).
		_instance.transform.localPosition = Vector3.zero;

		Vector3 move = _instance.transform.localPosition;
		move.x += _instance._offsetX;
		move.y += _instance._offsetY;

		_instance.transform.localPosition = move;

		TweenAlpha.Begin( _instance.gameObject, 0.2f, 1f );
	}

	public static void OnGloveRelease()
	{
		if( _instance == null )
		{
			return;
		}

		// Only fades out; the object remains for the next start.
		TweenAlpha.Begin( _instance.gameObject, 0.2f, 0f );
	}
	
	public void OnDestroy()
	{
		_instance = null;
		_panelCache = null;
	}
}
