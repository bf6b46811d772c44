/*
 * Registers each instance under its serialized ID in a static table on Awake and removes it on
 * destroy, so GetTransform can find a transform by ID and returns null when none is registered.
 */
using System.Collections.Generic;
using UnityEngine;

public class OmegaObjectController : MonoBehaviour
{
  [SerializeField]
  string _objID;

  static Dictionary<string, OmegaObjectController> table = new Dictionary<string, OmegaObjectController>();

  void Awake()
  {
    table[_objID] = this;
  }

  void OnDestroy()
  {
    table.Remove(_objID);
  }

  public static Transform GetTransform(string objID)
  {
    OmegaObjectController ctrl = null;
    table.TryGetValue(objID, out ctrl);
    if (ctrl != null)
    {
      return ctrl.transform;
    }

    return null;
  }
}
