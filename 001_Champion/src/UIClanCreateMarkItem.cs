/*
 * Holds the two highlight objects that the clan mark popups toggle for each mark option.
 */
using UnityEngine;

public class UIClanCreateMarkItem : MonoBehaviour
{
	public GameObject selectObj;
	public GameObject beforeSelectObj;
}
