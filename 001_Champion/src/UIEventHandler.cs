/*
 * Copies each boxer's normalized DP, HP and rage values onto its match gauges: the first argument
 * into slot 0, the second into slot 1.
 */
using UnityEngine;

public class UIEventHandler : MonoBehaviour {
#region Member Variables
    public UIMatchBoxer[] _InGameBoxers;
#endregion

#region Properties
    /// <summary>
    /// Both properties need _InGameBoxers to hold at least two entries.
    /// </summary>
    public UIMatchBoxer inGame1P { get { return _InGameBoxers[0]; } }
    public UIMatchBoxer inGame2P { get { return _InGameBoxers[1]; } }
#endregion

    // Start is called before the first frame update
    void Start() {
    }

    // Update is called once per frame
    void Update() {
    }

#region Methods
    public void UpdateBoxerGauges(Character player, Character enemy) {
        UpdateBoxerGauges(player, inGame1P);
        UpdateBoxerGauges(enemy, inGame2P);
    }

    void UpdateBoxerGauges(Character boxer, UIMatchBoxer ui) {
        ui.dp.value = boxer.normalizeDP;
        ui.hp.value = boxer.normalizeHP;
        ui.rage.value = boxer.rageGauge;
    }
#endregion
}
