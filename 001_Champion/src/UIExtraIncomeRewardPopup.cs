/*
 * Runs a reward reel popup. OnCreate picks the gold or clan handler from the Intent type and lets
 * it build the item grid. Update then steps a state machine each frame. INIT resets the grid and
 * hides OK. ROLLING speeds the grid up and then slows it down. ROLLING_END picks the accepted item
 * nearest below the panel centre. RESULT slides the grid so that item sits at the centre. While
 * the state is not PROCESS_END, Scrolling passes the panel corners to the handler and ties the
 * arrow animation speed to the reel speed.
 */
using System.Collections.Generic;
using Evdebex.StringTable;
using Evdebex.Xml;
using TelteRex;
using UnityEngine;

public class UIExtraIncomeRewardPopup : UIPopupActivity
{
    private enum eWheelSpeedState
    {
        SPEED_INCREASE,
        SPEED_DECREASE
    }

    private enum eWheelState
    {
        INIT,
        ROLLING,
        ROLLING_END,
        RESULT,
        PROCESS_END
    }


    [SerializeField] private UIPanel _wheelPanel = null;
    /// <summary>
    /// Enabled while the reel spins. RESULT also uses it as a flag: still enabled means the first
    /// settle, disabled means the final one.
    /// </summary>
    [SerializeField] private Collider _forceEndCollider = null;
    [SerializeField] private float WheelTime = 5f;
    public float WheelSpeed = 1f;
    [SerializeField] private float WheelMaxSpeed = 40f;
    [SerializeField] private float WheelMinSpeed = 10f;
    [SerializeField] private GameObject _btnOK = null;

    [SerializeField] private string _rewardSoundID = null;

    private eWheelSpeedState speedState = eWheelSpeedState.SPEED_INCREASE;
    private eWheelState wheelState = eWheelState.INIT;
    private Vector3 adjustTargetWorldPos = Vector3.zero;
    private Vector3 currentGridWorldPos = Vector3.zero;
    private float lerpFactor = 0f;
    private float startTime = 0f;

    [SerializeField] private Animation[] arrowAnim = null;



    public int simulateLevel = 1;

    private UIGrid _itemGrid = null;

    private IExtraIncome _curExtraIncome = null;

    private eIncomePopupType curType;

    [SerializeField] private UIExtraIncomeGold _incomeGold = null;
    [SerializeField] private UIExtraIncomeClan _incomeClan = null;







    public override void OnCreate(Intent it)
    {
        // Only Gold and Clan map to a handler. Any other type leaves _curExtraIncome null, so
        // OnCreate stops here and Update does nothing.
        curType = (eIncomePopupType)it["EXTRA_INCOME_TYPE"];

        _curExtraIncome = GetIncomeData(curType);
        if (_curExtraIncome == null)
            return;

        _curExtraIncome.Init(it);

        // The handler supplies the grid that the wheel methods move. It must be set before the
        // first Update reaches WheelInit.
        _curExtraIncome.SetData(out _itemGrid);

        wheelState = eWheelState.INIT;
        startTime = Time.time;
    }

    public override void OnCreateCompleted()
    {
    }




    public override void OnClose()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            return;
        }
    }

    /// <summary>
    /// If Escape was pressed this frame, the base cancel is skipped, so the back key does not close
    /// this popup.
    /// </summary>
    public override void OnCancel()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            return;
        }

        base.OnCancel();
    }

    public override void OnOK()
    {
        // The profile and attributes are refreshed before the handler's click logic and the base
        // OK handling run.
        MonoSingleton<PCDataManager>.instance.RefreshProfile();
        MaldivesCore.Instance.CallRefreshAttribute();

        _curExtraIncome.OnIncomeClick();

        base.OnOK();
    }





    /// <summary>
    /// Ignored during the first second after OnCreate. After that it jumps straight to choosing the
    /// result item, skipping the rest of the slowdown.
    /// </summary>
    public void OnForceStopScroll()
    {
        if(startTime + 1f < Time.time)
            wheelState = eWheelState.ROLLING_END;
    }

    private void WheelInit()
    {
        adjustTargetWorldPos = Vector3.zero;
        lerpFactor = 0f;
        speedState = eWheelSpeedState.SPEED_INCREASE;
        // The grid starts one cell height up, and Reposition lays out its children again before
        // rolling.
        _itemGrid.transform.localPosition = new Vector3(0, _itemGrid.cellHeight, 0);
        _itemGrid.Reposition();

        _forceEndCollider.enabled = true;

        _btnOK.GetComponentInChildren<UILabel>().text = (curType == eIncomePopupType.Gold) ?
            BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("ExtraIncome_PopUp_OK") :
            BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("BlackGoldIncome_PopUp_OK");

        _btnOK.SetActive(false);

        wheelState = eWheelState.ROLLING;
    }

    private void WheelRolling()
    {
        // Each phase takes WheelTime/2 seconds. With the defaults, speed rises from 10 to 40 over
        // 2.5 s and then falls back to 10 over another 2.5 s.
        lerpFactor += Time.deltaTime / (WheelTime * 0.5f);

        switch (speedState)
        {
            case eWheelSpeedState.SPEED_INCREASE:
                WheelSpeed = Mathf.Lerp(WheelMinSpeed, WheelMaxSpeed, lerpFactor);
                if (Mathf.Round(WheelSpeed) >= Mathf.Round(WheelMaxSpeed))
                {
                    lerpFactor = 0f;
                    speedState = eWheelSpeedState.SPEED_DECREASE;
                }
                break;
            case eWheelSpeedState.SPEED_DECREASE:
                WheelSpeed = Mathf.Lerp(WheelMaxSpeed, WheelMinSpeed, lerpFactor);
                if (Mathf.Round(WheelSpeed) <= Mathf.Round(WheelMinSpeed))
                {
                    lerpFactor = 0f;
                    wheelState = eWheelState.ROLLING_END;
                }
                break;
        }

        // Speed is added as local units per frame, so the distance covered depends on the frame
        // rate.
        _itemGrid.transform.localPosition += Vector3.up * WheelSpeed;
    }

    private void WheelRollingEnd()
    {
        List<KeyValuePair<int, float>> sortIndexByCenter = new List<KeyValuePair<int, float>>();
        Vector3[] corners = _wheelPanel.worldCorners;
        // World corners 0 and 2 are opposite corners of the panel, so their midpoint is its
        // centre.
        Vector3 center = (corners[2] + corners[0]) * 0.5f;

        for (int i = 0; i < _itemGrid.transform.childCount; ++i)
        {
            Transform child = _itemGrid.transform.GetChild(i);
            // Only children strictly below the centre line are candidates. Those at or above it
            // are skipped.
            if (center.y <= child.position.y)
                continue;

            sortIndexByCenter.Add(new KeyValuePair<int, float>(i, Vector3.Distance(center, _itemGrid.transform.GetChild(i).transform.position)));
        }

        sortIndexByCenter.Sort((KeyValuePair<int, float> o1, KeyValuePair<int, float> o2) =>
        {
            return o1.Value.CompareTo(o2.Value);
        });

        // Candidates are tried nearest first, and the handler's CheckRewardItem decides which one
        // is the result.
        for(int i = 0; i < sortIndexByCenter.Count; ++i)
        {
            int index = sortIndexByCenter[i].Key;
            UIExtraIncomeItem item = _itemGrid.transform.GetChild(index).GetComponent<UIExtraIncomeItem>();
            if (_curExtraIncome.CheckRewardItem(item) == false)
                continue;

            // Moving the grid by the gap between the centre and the item puts that item exactly on
            // the centre. For example, with the centre at y 0 and the item at y -0.3, the grid
            // target is 0.3 higher.
            Vector3 offset = center - item.transform.position;
            adjustTargetWorldPos = _itemGrid.transform.position + offset;

            currentGridWorldPos = _itemGrid.transform.position;

            break;
        }

        wheelState = eWheelState.RESULT;
    }

    private void WheelRollingResult()
    {
        // The rate grows with the remaining reel speed. At speed 10 the factor rises by 1.1 per
        // second; at 500 it rises by 6 per second.
        lerpFactor += (Time.deltaTime * (1f + (WheelSpeed / 100f)));
        _itemGrid.transform.position = Vector3.Lerp(currentGridWorldPos, adjustTargetWorldPos, lerpFactor);

        float dist = Vector3.Distance(adjustTargetWorldPos, _itemGrid.transform.position);
        if (System.Math.Round(dist, 2) <= 0)
        {
            if (_forceEndCollider.enabled == false)
            {
                AudioController.Play(_rewardSoundID);
                wheelState = eWheelState.PROCESS_END;
            }
            else
            {
                _forceEndCollider.enabled = false;
                _btnOK.SetActive(true);
                // The second pass starts 0.05 above the target and runs fast at speed 500. This
                // gives a short settle back onto the item before the reward sound plays and the
                // state ends.
                currentGridWorldPos = new Vector3(_itemGrid.transform.position.x, _itemGrid.transform.position.y + 0.05f, _itemGrid.transform.position.z);
                lerpFactor = 0f;
                WheelSpeed = 500;

                _curExtraIncome.OnIncomeResult();
            }
        }
    }

    private void Update()
    {
        // A missing handler or a handler that reports empty stops the reel entirely.
        if (_curExtraIncome == null || _curExtraIncome.CheckEmpty())
            return;

        switch (wheelState)
        {
            case eWheelState.INIT: WheelInit(); break;
            case eWheelState.ROLLING: WheelRolling(); break;
            case eWheelState.ROLLING_END: WheelRollingEnd(); break;
            case eWheelState.RESULT: WheelRollingResult(); break;
        }

        if (wheelState != eWheelState.PROCESS_END)
            Scrolling();
    }

    private void Scrolling()
    {
        _curExtraIncome.OnIncomeScrolling(_wheelPanel.worldCorners);

        string[] aniNames = new string[] { "ReelArrow_L", "ReelArrow_R" };
        for (int i = 0; i < arrowAnim.Length; ++i)
        {
            // Arrow animation i plays clip name i. Its speed is WheelSpeed/WheelMaxSpeed*3, so 3x
            // at full speed 40 and 0.75x at speed 10.
            arrowAnim[i][aniNames[i]].speed = WheelSpeed / WheelMaxSpeed * 3;
            arrowAnim[i].Play();
        }
    }

    private IExtraIncome GetIncomeData(eIncomePopupType incomeType)
    {
        switch(incomeType)
        {
            case eIncomePopupType.Gold: return _incomeGold;
            case eIncomePopupType.Clan: return _incomeClan;
        }

        return null;
    }
}
