/*
 * Lays out one system message as a list row. SetSystemMessage sets the text, shifts the label and
 * box collider down by half the extra height beyond one line, and sizes the collider to GetHeight.
 * HideItem resets the collider to one cell height.
 */
using UnityEngine;

public class SystemMessageListItem : MonoBehaviour
{
    [SerializeField]
    private UILabel _label;

    [SerializeField]
    private GameObject _offsetObject;

    [SerializeField]
    private BoxCollider _collider;

    [SerializeField]
    private float baseHeight;

    public void SetSystemMessage(Evdebex.SystemMessage.SysMessage message)
    {
        _offsetObject.SetActive(true);
        _label.text = message.Message;

        float centerY = (_label.localSize.y - _label.fontSize) * 0.5f;
        _label.transform.localPosition = new Vector3(_label.transform.localPosition.x, -centerY);

        _collider.center = new Vector3(_collider.center.x, -centerY);
        _collider.size = new Vector3(_collider.size.x, GetHeight(), 1.0f);
    }

    public void HideItem(float cellHeight)
    {
        _offsetObject.SetActive(false);

        this._collider.center = new Vector3(_collider.center.x, 0.0f);
        this._collider.size = new Vector3(_collider.size.x, cellHeight, 1.0f);
    }

    public float GetHeight()
    {
        return _label.localSize.y - _label.fontSize + baseHeight;
    }
}
