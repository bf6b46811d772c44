/*
 * Keeps a sprite to the left of a label, moving it each time the label changes and also while
 * drawing gizmos outside play mode.
 */
using UnityEngine;

public class UIAdjustPosition : MonoBehaviour
{
	[SerializeField]
	UISprite targetSprite;
	[SerializeField]
	UILabel anchorLabel;

	void Start()
	{
		if( anchorLabel == null || targetSprite == null )
		{
			return;
		}

		anchorLabel.onChange += SetPos;
	}

	void SetPos()
	{
		// Example: label x 100, label width 40, sprite width 20 give x = 100 - 40 - 10 = 50.
		float x = anchorLabel.transform.localPosition.x - anchorLabel.localSize.x - targetSprite.localSize.x / 2;
		Vector3 pos = targetSprite.transform.localPosition;
		targetSprite.transform.localPosition = new Vector3( x, pos.y, pos.z );
	}

	void OnDrawGizmos()
	{
		if( Application.isPlaying == false )
		{
			SetPos();
		}
	}
}
