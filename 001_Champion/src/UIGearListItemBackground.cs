/*
 * Turns on only the background whose index equals the rarity minus one.
 */
using Evdebex.GameItem;
using UnityEngine;


public class UIGearListItemBackground : MonoBehaviour
{
  [SerializeField] private GameObject[] _bgList = null;
	
  public void SetBackground(Rarity grade)
  {
    for (int i = 0; i < _bgList.Length; ++i)
    {
      _bgList[i].SetActive(i == (int)grade - 1 ? true : false);
    }
  }
}
