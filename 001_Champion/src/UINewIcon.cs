/*
 * Shows a badge chosen by type name, setting its sprite and label and playing its animation clips
 * one after another. The name-to-entry table is built from the serialized array in
 * OnAfterDeserialize, so Show finds entries only after Unity has deserialized the component.
 */
using System.Collections.Generic;
using UnityEngine;

public class UINewIcon : MonoBehaviour, ISerializationCallbackReceiver {
	[SerializeField]
	protected UISprite _Icon;

	[SerializeField]
	protected UILabel _IconLabel;

	[SerializeField]
	protected NewIconData[] _IconData;

	protected Dictionary<string, NewIconData> _Items;

	public void Show(string typeName) {
		NewIconData icon = null;
		// With no configured entries the table is null, and Show returns without activating the
		// badge.
		if (_Items == null)
			return;

		_Items.TryGetValue(typeName, out icon);
		if (icon == null)
			return;

		gameObject.SetActive(true);

		if (_Icon != null)
			_Icon.spriteName = icon.iconName;

		if (_IconLabel != null)
			_IconLabel.text = icon.iconText;

		if (icon.animNames == null || icon.animNames.Length == 0)
			return;

		var anim = this.GetComponent<Animation>();
		if (anim == null) {
			anim = this.GetComponentInChildren<Animation>();
			if (anim == null)
				return;
		}

		// The first clip starts at once. Each later clip is queued with CompleteOthers, so it
		// starts after the clips before it finish; names A, B, C play in that order.
		anim.Play(icon.animNames[0]);
		if (icon.animNames.Length > 1) {
			for (int i = 1; i < icon.animNames.Length; i++)
				anim.PlayQueued(icon.animNames[i], QueueMode.CompleteOthers);
		}
	}

	public void Hide() {
		gameObject.SetActive(false);
	}

	public void OnAfterDeserialize() {
		if (_IconData == null || _IconData.Length == 0)
			return;

		_Items = new Dictionary<string, NewIconData>();
		for (var i = 0; i < _IconData.Length; i++) {
			var data = _IconData[i];
			// The indexer assignment means a duplicate ID keeps the last entry instead of
			// throwing.
			_Items[data.ID] = data;
		}
	}
	public void OnBeforeSerialize() { 
	}
}
