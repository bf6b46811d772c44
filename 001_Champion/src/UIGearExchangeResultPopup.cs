/*
 * Shows the glove produced by a grade-up or exchange in the embedded detail view with no modify
 * buttons. On close it returns to GearManagementMode, passing that glove's serial as "ItemSn".
 */
using Evdebex;
using Evdebex.GameItem;
using UnityEngine;

public class UIGearExchangeResultPopup : GloveActionResult
{
    [SerializeField]
    private UIGearDetailView _view;

    private GearItem _resultGear;
    private GearItemData _resultGearData;

    public override void OnCreate(Intent it)
    {
        base.OnCreate(it);

        // Without a GearItem under this key the detail view is not shown.
        _resultGear = it["RESULT_GEAR"] as GearItem;
        if (_resultGear != null)
        {
            _resultGearData = GameItemTable.Instance.GetGear(_resultGear.id);
            
        }
        if (_view != null && _resultGear != null)
        {
            _view.OnShow(_resultGear.sn, UIGearDetailView.eSelect.NONE);
            
        }
    }
    public override void OnClose()
    {
        Intent it = new Intent();
        // The back intent carries "ItemSn" only when a result glove was received.
        if (_resultGear != null)
            it.AddIntentData("ItemSn", _resultGear.sn);
        MonoSingleton<GameManager>.instance.Back(GameType.GearManagementMode.ToString(), it);
    }
}
