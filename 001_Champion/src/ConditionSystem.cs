using System;
using UnityEngine;

public class ConditionSystem : GameComponent
{
	public float _prevConsumeConditionValue;	// 이전 소모한 체력(UI보간용)
	public DateTime nextApChargeTime;			// 다음 AP 충전 시간

    public float prevConsumeConditionValue
    { 
		get { return _prevConsumeConditionValue; }
		set { _prevConsumeConditionValue = value; }
	}

	// 현재 컨디션값을 구해낸다.
	public long currentConditionValue
    {
		get
		{
			return PCDataManager.instance.CurrentStamina;
		}
	}

	public virtual void Init()
	{

	}

	public virtual void Reset()
	{
	}

	// OnUpdate에서 호출된다.
	public virtual void UpdateRoundTime()
	{
        // Stamina charge timing is only advanced while no match is playing; during a match this
        // method does nothing.
        if (GameManager.playing)
			return;

		// Ap 충전
		if (PCDataManager.instance.canChargeStamina && nextApChargeTime <= Constants.UTCNow) {
			// 다음 AP 차징 갱신
			nextApChargeTime = (Constants.UTCNow + Constants.instance.ConditionChargeTerm);
		}
	}

	/// <summary>
	/// 컨디션 만족 여부 체크
	/// </summary>
	/// <param name="type">MatchType.from matchRound.xml</param>
	public bool IsConditionContent(Evdebex.MatchRound.MatchType type)
	{
        // Each match kind compares current stamina against its own requirement; equal to the
        // requirement is enough.
        switch (type)
        {
            case Evdebex.MatchRound.MatchType.ARCADE:
            case Evdebex.MatchRound.MatchType.LEAGUE:
				// The arcade and league read the requirement from the selected NPC, so with no Npc
				// instance, no selection or no table entry the check fails.
				Evdebex.Npc.ArcadeNpcData npcData = null;
				if (Npc.available && Npc.instance.selected != null)
					npcData = Evdebex.Npc.ArcadeNpcTable.Instance.GetNpcData(Npc.instance.selected.npcID);
				if (npcData == null)
					return false;
                return currentConditionValue >= npcData.RequireAP;
            case Evdebex.MatchRound.MatchType.CHALLENGE:
                return currentConditionValue >= Constants.instance.ChallengMatchRequireAp;
            case Evdebex.MatchRound.MatchType.REVENGE:
                return currentConditionValue >= Constants.instance.RevengeMatchRequireAp;
            case Evdebex.MatchRound.MatchType.Rank:
                return currentConditionValue >= Constants.instance.RankerMatchRequireAp;
            // Story mode never requires stamina.
            case Evdebex.MatchRound.MatchType.StoryMode:
                return true;
            case Evdebex.MatchRound.MatchType.SOCIAL:
                return currentConditionValue >= Constants.instance.SocialMatchRequireAp;

        }
        // Any match kind not listed, including NONE, is treated as not meeting the condition.
        return false;
	}

	public virtual void OnApplicationQuit()
	{

    }
}
