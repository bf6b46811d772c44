/*
 * Drives the credits screen: entry puts the scroll text below view and the first background in
 * front, Update lifts the text until it passes an end height, and each OnChangeBackground call
 * swaps the two background textures, loading the next path into the one sent behind.
 */
using UnityEngine;
using DG.Tweening;

public class UICreditPanel : UIPanelActivity
{
	[SerializeField]
	private string[]	_backGroundPath;

	[SerializeField]
	private UITexture	_background01;

	[SerializeField]
	private UITexture 	_background02;

	[SerializeField]
	private DOTweenAnimation _tweenBackground01;

	[SerializeField]
	private DOTweenAnimation _tweenBackground02;

	[SerializeField]
	private Transform	_scrollItem;

	private int _index01;

    private bool isScroll = true;
	private int _index02 = 1;

    [SerializeField]
    private float _endYPos = 1400.0f;

	public override void OnEnter()
	{
		base.OnEnter();

        _background01.depth = 1;
        _background02.depth = 0;

		if (_background01.depth == 1)
		{
			_tweenBackground01.DORestart(false);
		}

		if (_background02.depth == 1)
		{
			_tweenBackground02.DORestart(false);
		}

		// Rising 53 units a second from -1900, the text passes the default end of 1400 after (1400
		// + 1900) / 53, about 62 seconds, and then stops.
		_scrollItem.localPosition = new Vector3 (_scrollItem.localPosition.x, -1900, _scrollItem.localPosition.z);
        isScroll = true;

		_index01 = 1;
		_index02 = 2;
	}

    private void Update()
    {
        if (isScroll)
        {
            float y = _scrollItem.localPosition.y + 53.0f * Time.deltaTime;
            _scrollItem.localPosition = new Vector3(_scrollItem.localPosition.x, y, _scrollItem.localPosition.z);

            if (y > _endYPos)
            {
                isScroll = false;
            }
        }
    }

    public void OnChangeBackground()
    {
		++_index01;
		++_index02;

		// Both indexes wrap to zero independently; with three paths, 1 and 2 advance to 2 and 0.
		if (_index01 >= _backGroundPath.Length)
			_index01 = 0;

		if (_index02 >= _backGroundPath.Length)
			_index02 = 0;

		// Depth 1 marks the front texture: it gets the new image and drops behind, and the other
		// texture's tween restarts as it comes forward.
		if (_background01.depth == 1)
		{
			_background01.mainTexture = ResourceManager.LoadTexture(_backGroundPath[_index01]);
			_background01.depth = 0;
			_background02.depth = 1;
			_tweenBackground01.DORewind();
			_tweenBackground02.DORestart(false);
		}
		else if (_background02.depth == 1)
		{
			_background02.mainTexture = ResourceManager.LoadTexture(_backGroundPath[_index02]);
			_background02.depth = 0;
			_background01.depth = 1;
			_tweenBackground02.DORewind();
			_tweenBackground01.DORestart(false);
		}
    }

	public override void OnExit()
	{
	}
}
