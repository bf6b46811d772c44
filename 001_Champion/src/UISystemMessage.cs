/*
 * Shows a timed message on a label and hides it by shrinking the object to a tiny scale. The
 * object stays active, so FixedUpdate keeps checking the end time. The last enabled instance is
 * reachable through instance.
 */
using UnityEngine;

public class UISystemMessage : MonoBehaviour
{
	public delegate void EndEventHandler();

	protected Vector3 hideScale = new Vector3(0.01f, 0.01f, 0.01f);

	protected UILabel _label;

	protected static UISystemMessage _instance;

	protected float endTime;

	protected Vector3 _orgScale;

	protected EndEventHandler _endEventHandler;

	public static UISystemMessage instance => _instance;

	public EndEventHandler endEventHandler
	{
		get
		{
			return _endEventHandler;
		}
		set
		{
			_endEventHandler = value;
		}
	}

	protected bool show
	{
		get
		{
			return base.transform.localScale == hideScale;
		}
		set
		{
			base.transform.localScale = (value ? _orgScale : hideScale);
		}
	}

	protected string text
	{
		set
		{
			if (_label != null)
			{
				_label.text = value;
			}
		}
	}

	private void Awake()
	{
		_label = GetComponent<UILabel>();
		_orgScale = base.transform.localScale;
	}

	private void OnEnable()
	{
		_instance = this;
	}

	private void OnDisable()
	{
		_instance = null;
	}

	public void Write(string msg, float time, EndEventHandler endEvent = null)
	{
		// During a SquadPvp match, Write changes no text, end time or handler.
		if (MonoSingleton<GameManager>.instance.matchType != Evdebex.MatchRound.MatchType.SquadPvp)
		{
			// Measured in fixed time: with fixedTime 10 and time 3, the message hides at the first
			// fixed step at or after 13.
			endTime = Time.fixedTime + time;
			text = msg;
			show = true;
			_endEventHandler = endEvent;
		}
	}

	public void Write(string msg, float time, float size, EndEventHandler endEvent = null)
	{
		Write(msg, time, endEvent);
		// Applied after Write, so for this message it replaces _orgScale. The next plain Write
		// goes back to _orgScale.
		base.transform.localScale = new Vector3(size, size, 1f);
	}

	private void FixedUpdate()
	{
		// Runs on every fixed step after the end time; the end handler is cleared before it is
		// called, so it fires once per message.
		if (Time.fixedTime >= endTime)
		{
			show = false;
			if (_endEventHandler != null)
			{
				EndEventHandler handler = _endEventHandler;
				_endEventHandler = null;
				// Because the field is cleared first, the handler can call Write with a new
				// handler, and that new handler is kept.
				handler();
			}
		}
	}
}
