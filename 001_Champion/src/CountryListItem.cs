/*
 * Shows one country in a list: Set stores the code, displays its name and flag, and renames the
 * GameObject to it, and OnItemClick passes this item to the callback from SetClick.
 */
using UnityEngine;

public class CountryListItem : MonoBehaviour
{
    [SerializeField] private UISprite _icon = default;
    [SerializeField] private UILabel _label = default;
    
    [HideInInspector] public string countryCode { get; private set; }

    public delegate void EventDelegate(CountryListItem item);

    private EventDelegate onClick;

    public void Set(string countyCode)
    {
        this.countryCode = countyCode;
        _label.text = countyCode.GetCountryDisplayName();
        this.gameObject.name = countyCode;
        
        this._icon.SetFlagImage(countyCode);
    }

    public void SetClick(EventDelegate callback)
    {
        // Replaces any earlier callback; only one listener is kept.
        this.onClick = callback;
    }

    public void OnItemClick()
    {
        // Without a registered callback, a click does nothing.
        if (onClick != null) onClick(this);
    }
}
