/*
 * Per-player match statistics record that travels as JSON. During a match, gameplay code adds to
 * the counters, damage totals and judgement results and appends each action through AddAction.
 * Combined figures are read back from the success-count properties and GetTotalDownCount. Reset
 * returns the counters, judgements, action list and evade tallies to starting values so one
 * instance can be reused for the next match, but it leaves the equipped glove items untouched.
 * ToString dumps only the older summary fields, for logging.
 */
using System;
using System.Collections.Generic;
using Evdebex.GameItem;
using Evdebex.Skill;
using Evdebex.Stat;
using TelteRex.LitJson;


namespace Evdebex.MatchRound
{
	/// <summary>
	/// The JSON name of each field comes from its JsonAttrib Name, which sometimes differs from the
	/// field name: successfulAttacksCount, for example, is written as successfulAttackCount.
	/// </summary>
	public class GameResultAttribute
	{
		[JsonAttrib(Name = "Stat")]
        public StatData Stat;

        [JsonAttrib(Name = "Skill")]
        public List<BaseSkillItem> Skills;

        /// <summary>
        /// 기어 장착 아이템(기어)
        /// </summary>
        [JsonAttrib(Name = "EquippedGlove")]
        public GearItem equippedGlove;

        /// <summary>
        /// 기어 장착 아이템(기어젬 슬롯 1)
        /// </summary>
        [JsonAttrib(Name = "EquippedGloveSlot1")]
        public GearItem equippedGloveSlot1;

        /// <summary>
        /// 기어 장착 아이템(기어젬 슬롯 2)
        /// </summary>
        [JsonAttrib(Name = "EquippedGloveSlot2")]
        public GearItem equippedGloveSlot2;

        /// <summary>
        /// 공격성공수
        /// </summary>
        [JsonAttrib(Name = "successfulAttackCount")]
        public int successfulAttacksCount;

        /// <summary>
        /// 최대 콤보 카운트
        /// </summary>
        [JsonAttrib( Name = "maxComboCount")]
        public int maxComboCount;

        /// <summary>
        /// 현재 콤보 카운트
        /// </summary>
        [JsonAttrib( Name = "curComboCount")]
        public int curComboCount;

        /// <summary>
        ///  방어성공수
        /// </summary>
        [Obsolete("공격 종류에 따른 구분이 필요합니다. evadeSuccess 를 사용하세요.")]
        [JsonAttrib(Name = "successfulEvadeCount")]
        public int successfulEvadeCount;

        /// <summary>
        /// 방어실패수
        /// </summary>
        [Obsolete("공격 종류에 따른 구분이 필요합니다. evadeFail 를 사용하세요.")]
        [JsonAttrib( Name = "failuresEvadeCount")]
        public int failuresEvadeCount;

        /// <summary>
        /// 크리티컬성공수
        /// </summary>
        [JsonAttrib(Name = "successfulCriticalCount")]
        public int successfulCriticalCount;

        /// <summary>
        /// 크리티컬실패수
        /// </summary>
        [JsonAttrib( Name = "failureCriticalCount")]
        public int failureCriticalCount;

        /// <summary>
        /// 적으로부터데미지를받은양
        /// </summary>
        [JsonAttrib(Name = "totalDamageReceived")]
        public float totalDamageReceived;

        /// <summary>
        /// 카운터데미지공격양
        /// </summary>
        [JsonAttrib( Name = "counterAttackDamage")]
        public float counterAttackDamage;

        /// <summary>
        /// 모든공격의총합계
        /// </summary>
        [JsonAttrib( Name = "totalAttackDamage")]
        public float totalAttackDamage;

        /// <summary>
        /// 콤보공격의총합계
        /// </summary>
        [JsonAttrib( Name = "comboAttackDamage")]
        public float comboAttackDamage;

        /// <summary>
        /// 1라운드에KO승리한경우
        /// </summary>
        [JsonAttrib(Name = "is1RoundKoWin")]
        public bool is1RoundKoWin;

        /// <summary>
        /// k.o.프로그네스적중
        /// </summary>
        [JsonAttrib(Name = "isKoProphecy")]
        public bool isKoProphecy;
        [JsonAttrib(Name = "isKoProphecySucceed")]
        public bool isKoProphecySucceed;

        /// <summary>
        /// K.O다운을설정한경우
        /// </summary>
        [JsonAttrib(Name = "isKoDown")]
        public bool isKoDown;


        /// <summary>
        /// 각라운드포함gamme전체에서받은일반데미지총합계
        /// </summary>
        [JsonAttrib(Name = "generalAttackDamageReceived")]
        public float generalAttackDamageReceived;

        /// <summary>
        /// 각라운드포함gamme전체에서받은크리티컬데미지총합계
        /// </summary>
        [JsonAttrib(Name = "criticalAttackDamageReceived")]
        public float criticalAttackDamageReceived;





        /// <summary>
        /// 주도권득점판정결과
        /// </summary>
        [JsonAttrib(Name = "gainInitiative")]
        public GainInitiative gainInitiative;

        /// <summary>
        /// 그로기판정
        /// </summary>
        [JsonAttrib(Name = "groggyScore")]
        public GroggyScore groggyScore;

        /// <summary>
        /// 메가펀치전선돌입판정결과
        /// </summary>
        [JsonAttrib(Name = "megaPunchScore")]
        public MegaPunchScore megaPunchScore;

        /// <summary>
        /// 잽명중횟수
        /// </summary>
        [JsonAttrib(Name = "jabHitCount")]
        public int jabHitCount;

        /// <summary>
        /// 잽크리티컬히트횟수
        /// </summary>
        [JsonAttrib(Name = "jabCriticalCount")]
        public int jabCriticalCount;

        /// <summary>
        /// 잽카운터공격성공횟수
        /// </summary>
        [JsonAttrib(Name = "jabCounterCount")]
        public int jabCounterCount;

        /// <summary>
        /// 잽공격실패횟수
        /// </summary>
        [JsonAttrib(Name = "jabFailuresCount")]
        public int jabFailuresCount;

        /// <summary>
        /// 훅명중횟수
        /// </summary>
        [JsonAttrib( Name = "hookHitCount")]
        public int hookHitCount;

        /// <summary>
        /// 훅크리티컬히트횟수
        /// </summary>
        [JsonAttrib( Name = "hookCriticalCount")]
        public int hookCriticalCount;

        /// <summary>
        /// 훅카운터공격성공횟수
        /// </summary>
        [JsonAttrib(Name = "hookCounterCount")]
        public int hookCounterCount;

        /// <summary>
        /// 훅공격실패횟수
        /// </summary>
        [JsonAttrib(Name = "hookFailuresCount")]
        public int hookFailuresCount;

        /// <summary>
        /// 어퍼명중횟수
        /// </summary>
        [JsonAttrib( Name = "uppercutHitCount")]
        public int uppercutHitCount;

        /// <summary>
        /// 어퍼크리티컬히트횟수
        /// </summary>
        [JsonAttrib( Name = "uppercutCriticalCount")]
        public int uppercutCriticalCount;

        /// <summary>
        /// 어퍼카운터공격성공횟수
        /// </summary>
        [JsonAttrib( Name = "uppercutCounterCount")]
        public int uppercutCounterCount;

        /// <summary>
        /// 어퍼공격실패횟수
        /// </summary>
        [JsonAttrib( Name = "uppercutFailuresCount")]
        public int uppercutFailuresCount;

        /// <summary>
        /// M E G A P U N C H 성공횟수
        /// </summary>
        [JsonAttrib(Name = "megaPunchSuccessfulCount")]
        public int megaPunchSuccessfulCount;

        /// <summary>
        ///  메가펀치로공격한결과상대를다운시킨횟수
        /// </summary>
        [JsonAttrib( Name = "megaPunchDownCount")]
        public int megaPunchDownCount;

        /// <summary>
        /// 메가펀치공격에대한방어성공횟수
        /// </summary>
        [JsonAttrib(Name = "megaPunchEvadeCount")]
        public int megaPunchEvadeCount;

        /// <summary>
        /// M E G A P U N C H 아이템을비장착한상태로MegaPunch실행횟수
        /// </summary>
        [JsonAttrib( Name = "megaPunchShotCount")]
        public int megaPunchShotCount;


        /// <summary>
        /// 블럭을성공한횟수
        /// </summary>
        [JsonAttrib(Name = "BlockCount")]
        public int BlockCount;

        /// <summary>
        /// 페이크를성공한횟수
        /// </summary>
        [JsonAttrib(Name = "FakeCount")]
        public int FakeCount;

        /// <summary>
        /// 클린치을성공한횟수
        /// </summary>
        [JsonAttrib(Name = "ClinchCount")]
        public int ClinchCount;

        /// <summary>
        /// 라운드1다운한횟수
        /// </summary>
        [JsonAttrib( Name = "Round1DownCount")]
        public int Round1DownCount;

        /// <summary>
        /// 라운드2다운한횟수
        /// </summary>
        [JsonAttrib( Name = "Round2DownCount")]
        public int Round2DownCount;

        /// <summary>
        /// 라운드3다운한횟수
        /// </summary>
        [JsonAttrib(Name = "Round3DownCount")]
        public int Round3DownCount;


        /// <summary>
        /// B R E A K T I M E 휴식시간에서HP회복이발동된횟수
        /// </summary>
        [JsonAttrib(Name = "BreakTimeHpRecoverCount")]
        public int BreakTimeHpRecoverCount;

        /// <summary>
        ///  휴식시간에서보스의성원격려(테이머포스)가발동한횟수
        /// </summary>
        [JsonAttrib(Name = "BreakTimeRageCount")]
        public int BreakTimeRageCount;

        /// <summary>
        /// 다운에서스테미나보상으로회복시킨횟수
        /// </summary>
        [JsonAttrib( Name = "DownRecoveryCount")]
        public int DownRecoveryCount;

        /// <summary>
        /// 항복했는지
        /// </summary>
        [JsonAttrib(Name = "isSurrender")]
        public bool isSurrender;




        /// <summary>
        /// Reset keeps this list non-null: it clears the list in place when one is present and
        /// creates a new one when the field has been set to null.
        /// </summary>
        [JsonAttrib(Name = "ActionList")]
        public List<ActionData> actionList = new List<ActionData>();

        /// <summary>
        /// Replaces the obsolete successfulEvadeCount with tallies split by attack type; Reset
        /// calls this object's own Reset in place.
        /// </summary>
        [JsonAttrib(Name = "EvadeSuccessCount")]
        public GameResultAttackType evadeSuccess;

        /// <summary>
        /// Counterpart of evadeSuccess for failed evades; it replaces failuresEvadeCount and is
        /// reset in place the same way.
        /// </summary>
        [JsonAttrib(Name = "EvadeFailCount")]
        public GameResultAttackType evadeFail;

        /// <summary>
        /// The initializer fixes the array at three entries; Reset walks every element and resets
        /// each one.
        /// </summary>
        [JsonAttrib(Name = "EvadeAttacks")]
        public GameResultAttackType[] evadeAttackCounts = new GameResultAttackType[3];

        /// <summary>
        /// Created with the record; Reset zeroes its evade_success and evade_fail but keeps the
        /// same instance.
        /// </summary>
        [JsonAttrib(Name = "ClinchEvade")]
        public Evdebex.UserData.IngamePlayData clinchEvade
            = new Evdebex.UserData.IngamePlayData();

        /// <summary>
        /// Hits plus counter hits, so a jabHitCount of 5 and a jabCounterCount of 2 give 7;
        /// criticals and failures are not added.
        /// </summary>
        public int jabSuccessCount
        {
            get { return jabHitCount + jabCounterCount; }
        }

        /// <summary>
        /// The same sum as jabSuccessCount, for hooks: hookHitCount plus hookCounterCount.
        /// </summary>
        public int hookSuccessCount
        {
            get { return hookHitCount + hookCounterCount; }
        }

        /// <summary>
        /// The uppercut version of the same sum; uppercut criticals and failures stay out of it.
        /// </summary>
        public int uppercutSuccessCount
        {
            get { return uppercutHitCount + uppercutCounterCount; }
        }


        /// <summary>
        /// Returns the record to its starting state between matches; fields it does not name, such
        /// as the three equipped glove items, survive a Reset.
        /// </summary>
        public void Reset()
        {
            isSurrender = false;
            // The jab, hook and uppercut counters are zeroed, so jabSuccessCount, hookSuccessCount
            // and uppercutSuccessCount all read 0 afterwards.
            jabHitCount = 0;
            jabCriticalCount = 0;
            jabCounterCount = 0;
            jabFailuresCount = 0;
            hookHitCount = 0;
            hookCriticalCount = 0;
            hookCounterCount = 0;
            hookFailuresCount = 0;
            uppercutHitCount = 0;
            uppercutCriticalCount = 0;
            uppercutCounterCount = 0;
            uppercutFailuresCount = 0;
            megaPunchSuccessfulCount = 0;
            megaPunchEvadeCount = 0;
            megaPunchShotCount = 0;
            megaPunchDownCount = 0;
            successfulAttacksCount = 0;
            // maxComboCount is zeroed along with curComboCount, so a new match's maximum does not
            // carry over from the previous one.
            maxComboCount = 0;
            curComboCount = 0;
            // The obsolete evade totals are still zeroed, so code that still reads them gets 0
            // after a Reset rather than old values.
            successfulEvadeCount = 0;
            failuresEvadeCount = 0;
            successfulCriticalCount = 0;
            failureCriticalCount = 0;
            totalDamageReceived = 0;
            counterAttackDamage = 0;
            totalAttackDamage = 0;
            comboAttackDamage = 0;
            is1RoundKoWin = false;
            isKoProphecy = false;
            isKoProphecySucceed = false;
            isKoDown = false;
            generalAttackDamageReceived = 0;
            criticalAttackDamageReceived = 0;
            // The three judgement results do not share one start value: gainInitiative and
            // megaPunchScore go to Invalid, while groggyScore goes to DefenseGroggy.
            gainInitiative = GainInitiative.Invalid;
            groggyScore = GroggyScore.DefenseGroggy;
            megaPunchScore = MegaPunchScore.Invalid;
            BlockCount = 0;
            ClinchCount = 0;
            FakeCount = 0;
            // Each of the three round down counts is zeroed, which also brings GetTotalDownCount
            // back to 0.
            Round1DownCount = 0;
            Round2DownCount = 0;
            Round3DownCount = 0;
            BreakTimeHpRecoverCount = 0;
            BreakTimeRageCount = 0;
            DownRecoveryCount = 0;

            // Clearing rather than replacing keeps the existing list instance, so any other holder
            // of that list also sees it empty.
            if (actionList != null)
            {
                actionList.Clear();
            }
            else
            {
                actionList = new List<ActionData>();
            }
            // Stat and Skills are dropped rather than cleared, so the next match must assign fresh
            // ones before they are read or serialized.
            Stat = null;
            Skills = null;
            // The evade tallies are reset through their own Reset calls rather than replaced, so
            // the instances the fields already hold are kept.
            evadeSuccess.Reset();
            evadeFail.Reset();
            // Each entry of evadeAttackCounts is reset the same way, whatever the array's length.
            foreach (GameResultAttackType result in evadeAttackCounts)
            {
                result.Reset();
            }

            clinchEvade.evade_success = 0;
            clinchEvade.evade_fail = 0;
        }

        /// <summary>
        /// Sums only the three round fields; for example, 1, 0 and 2 give 3.
        /// </summary>
        public int GetTotalDownCount()
        {
            return Round1DownCount + Round2DownCount + Round3DownCount;
        }
        /// <summary>
        /// Adds to actionList, which a new record already holds (a boxer punches before any match's
        /// Reset() in the skill preview).
        /// </summary>
        public void AddAction(ActionType action)
        {
            // Wraps the action in a new ActionData with no value and appends it to the end of
            // actionList.
            actionList.Add( new ActionData(action) );
        }

        /// <summary>
        /// Records an action together with an extra value. Both overloads append, so actions stay
        /// in the order they were added.
        /// </summary>
        public void AddAction(ActionType action, int value)
        {
            actionList.Add( new ActionData(action, value) );
        }

        /// <summary>
        /// Writes twenty values, one per line and without labels, from successfulAttacksCount
        /// through megaPunchScore; the per-attack counters, action list, evade tallies and gear are
        /// left out.
        /// </summary>
        public override string ToString()
        {
            return string.Format(
    "{0}\n" +
    "{1}\n" +
    "{2}\n" +
    "{3}\n" +
    "{4}\n" +
    "{5}\n" +
    "{6}\n" +
    "{7}\n" +
    "{8}\n" +
    "{9}\n" +
    "{10}\n" +
    "{11}\n" +
    "{12}\n" +
    "{13}\n" +
    "{14}\n" +
    "{15}\n" +
    "{16}\n" +
    "{17}\n" +
    "{18}\n" +
    "{19}\n"
    ,
     successfulAttacksCount
    , maxComboCount
    , curComboCount
    , successfulEvadeCount
    , failuresEvadeCount
    , successfulCriticalCount
    , failureCriticalCount
    , totalDamageReceived
    , counterAttackDamage
    , totalAttackDamage
    , comboAttackDamage
    , is1RoundKoWin
    , isKoProphecy
    , isKoProphecySucceed
    , isKoDown
    , generalAttackDamageReceived
    , criticalAttackDamageReceived
    , gainInitiative
    , groggyScore
    , megaPunchScore);
        }
	}
}
