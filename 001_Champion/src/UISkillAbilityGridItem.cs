/*
 * Exposes three inspector-assigned GameObjects for a grid item and holds no logic.
 */
using UnityEngine;
using Evdebex.Skill;

public class UISkillAbilityGridItem : MonoBehaviour {
  public GameObject _tempOn;
  public GameObject _on;
  public GameObject _off;
}
