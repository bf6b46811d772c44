/*
 * Declares text, search and draw methods whose bodies are all empty.
 */
using UnityEngine;

public class SelectionList  {

	public SelectionList()
	{
	}

	public void SetTexts(string[] texts)
	{
	}

	private void UpdateSearches ()
	{
	}


	public virtual void Draw ()
	{
	}

	private void DrawList ()
	{
	}

	private void DrawSearchName() {
	}
}
