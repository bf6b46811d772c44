/*
 * A radio button that, on each state change, sets its label from a string-table entry, optionally
 * passed through an on- or off-state format entry with the name as argument, and shows or hides a
 * check marker to match the inherited check flag.
 */
using Evdebex.StringTable;
using Evdebex.Xml;
using UnityEngine;

public class CommonRadioButton : RadioButton
{
	[SerializeField] private GameObject checkObject;
	[SerializeField] private UILabelHelper nameLabel;
	[SerializeField] private string onStringColorId;
	[SerializeField] private string offStringColorId;
	[SerializeField] private string stringNameId;

	public override void Init(int id, GameObject sendTarget)
	{
		base.Init(id, sendTarget);
	}

	protected override void OnChanged()
	{
		// Base handling runs first, so both refreshes read the updated check flag.
		base.OnChanged();
		RefreshName();
		RefreshCheckObject();
	}

	protected void RefreshName()
	{
		string strName = string.Empty;
		var name = StringTable.Instance.GetItem(stringNameId);
		if (check)
		{
			// An empty or null format id falls back to the unformatted name entry.
			if (string.IsNullOrEmpty(onStringColorId))
			{
                strName = StringTable.Instance.GetItem(stringNameId);
            }
			else
			{
                strName = StringTable.Instance.Format(onStringColorId, name);
            }
        }
		else
		{
			if (string.IsNullOrEmpty(offStringColorId))
			{
                strName = StringTable.Instance.GetItem(stringNameId);
            }
            else
            {
                strName = StringTable.Instance.Format(offStringColorId, name);
			}
        }
		nameLabel.Text = strName;
	}

	protected void RefreshCheckObject()
	{
		// The marker is optional; without one only the label updates.
		if (checkObject == null)
		{
			return;
		}

		checkObject.SetActive(check);
	}
}
