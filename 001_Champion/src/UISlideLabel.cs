/*
 * Shows one or more string-table texts in a label and cycles them through a PlayMaker FSM when
 * there is more than one. StartLabelAction replaces the list of ids and calls SlideLabelInit.
 * SlideLabelInit hides the object when the FSM, label or texts are missing, stops when the
 * configured game type is locked, and otherwise shows a text and sends the FSM its start event.
 * NextText advances a wrapping index and shows the raw id when the lookup returns the error
 * marker.
 */
using UnityEngine;
using Champion.Game;
using System.Collections.Generic;

public class UISlideLabel : MonoBehaviour
{
	[SerializeField]
	private	GameType			_unlockType		= GameType.None;
	[SerializeField]
	private bool				_isLcokDisable	= false;
	[SerializeField]
	private PlayMakerFSM		_fsm;
	[SerializeField]
	private	UILabel				_label;

	private List<string>		_outPutStringIDs= new List<string>();
	/// <summary>
	/// Starts at -1 so the first NextText shows entry 0. StartLabelAction does not reset it, so a
	/// restarted list continues after the last index shown and wraps to 0 once past its end.
	/// </summary>
	private	int					_currectTextIndex = -1;

	//---------------------------------------------------
	public	string	Text
	{
		get		{ return _label.text;		}
		set		{ _label.text = value;		}
	}

	//---------------------------------------------------
	public	virtual	void		StartLabelAction( string[] arrText )
	{
		_outPutStringIDs.Clear();
		_outPutStringIDs.AddRange(arrText);

		SlideLabelInit();	
	}
	
	//---------------------------------------------------
	public	virtual	void		StartLabelAction( string Text )
	{
		_outPutStringIDs.Clear();
		_outPutStringIDs.Add(Text);

		SlideLabelInit();	
	}

	//---------------------------------------------------
	public	virtual	void		AddString( string Text )
	{
		// Appends to the current cycle without re-initialising the label or the FSM.
		_outPutStringIDs.Add( Text );
	}

	//---------------------------------------------------
	protected	virtual	void		SlideLabelInit()
	{
		if(_fsm == null || _label==null || _outPutStringIDs == null || _outPutStringIDs.Count == 0)
		{
			gameObject.SetActive( false );
			return;
		}

		if( !CheckUnlock() )
		{
			// A locked type leaves the object as it is unless _isLcokDisable has already hidden it
			// in CheckUnlock.
			return;
		}

		gameObject.SetActive( true );
		_label.transform.localPosition	= Vector3.zero;

		NextText();

		// A single text stays static, so the FSM is not started.
		if(_outPutStringIDs.Count>1)
			_fsm.SendEvent("start");
	}

	//---------------------------------------------------
	protected	virtual	bool		CheckUnlock()
	{
		
		if( GameType.None != _unlockType )
		{
			// The enum's name serves as the title that ContentsUnlock checks.
			string		unlockTitle		= EnumUtil<GameType>.Instance.GetEnumString( _unlockType );
			bool		isUnlock		= ContentsUnlock.IsUnlock(unlockTitle);

			if( false == isUnlock )
			{
				if( _isLcokDisable )
				{
					gameObject.SetActive(false);
				}

				return	false;
			}
		}

		return		true;
	}
	
	//---------------------------------------------------
	protected	virtual	void		NextText()
	{
		if( ++_currectTextIndex >= _outPutStringIDs.Count)
		{
			_currectTextIndex = 0;
		}

		string strText = Evdebex.StringTable.StringTable.Instance.GetItem(_outPutStringIDs[_currectTextIndex]);

		// Example: an id missing from the table returns "[ERROR]", so the id itself is shown as
		// the text.
		if("[ERROR]" == strText)
		{
			strText = _outPutStringIDs[_currectTextIndex];
		}

		_label.text = strText;
	}
}//end class
