/*
 * Keeps two notice lists up to date by polling a message service on two independent coroutine
 * loops started by Init. System notices are replaced as a whole when their content changes. Their
 * notification badge is set by comparing the message texts against texts saved locally as read.
 * Game messages (player accomplishments) are only appended, and only when their send date is later
 * than the newest stored one. Polling intervals come from static fields set by SetRefreshTime,
 * with a constant as fallback. BuildMessage turns a game message into localized text through
 * string-table lookups.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TelteRex;
using TelteRex.LitJson;
using TelteRex.Util;
using Evdebex.Box;
using Champion.Game;
using Evdebex.GameItem;
using Evdebex.Shop;
using Evdebex.StringTable;
using Evdebex.SystemMessage;
using Evdebex.Vip;
using Evdebex.Xml;

/// <summary>
/// 공지 시스템.
/// </summary>
public class MessageManager: MonoSingleton<MessageManager>
{
	#region System Message : 재접속시마다 요청을 통해 최신 시스템 메시지 획득

	public delegate void OnSystemMessageReceived();
	public OnSystemMessageReceived onSystemMessageReceived;

	/// <summary>
	/// UpdateSystemMessage swaps in the package's list object by reference instead of copying into
	/// this one.
	/// </summary>
	private List<SysMessage> _systemMessage = new List<SysMessage>();
	public List<SysMessage> systemMessage
	{
		get { return _systemMessage; }
		private set { _systemMessage = value; }
	}

	/// <summary>
	/// Preference key for the list of message texts the user has read; read state is matched by
	/// text, not by any id.
	/// </summary>
	public static readonly string SavedSystemMessageKey = "Message/SystemMessage";

	#endregion

	#region Game Message : 업적 달성시 등 발생하는 게임 로컬 공지

	public delegate void OnGameMessageReceived();
	/// <summary>
	/// Raised only when a poll appends at least one newer game message, not on every successful
	/// reply.
	/// </summary>
	public OnGameMessageReceived onGameMesageReceived;
	
	/// <summary>
	/// Only grows between Init calls, and entries are appended in ascending send-date order, so the
	/// last non-null entry marks how far the list has been filled.
	/// </summary>
	private List<GameMessage> _gameMessage = new List<GameMessage>();
	public List<GameMessage> gameMessage
	{
		get { return _gameMessage; }	
	}

	#endregion
	
	/// <summary>
	/// Static, so a value set by SetRefreshTime survives re-initialisation. A negative value means
	/// "not set" and the getter falls back to the constant; zero is kept as is, because only
	/// negatives fall back.
	/// </summary>
	private static float _systemMessageRefreshTime = -1.0f;
	private float SystemMessageRefreshTime
	{
		get
		{
			if (_systemMessageRefreshTime < 0.0f)
			{
				// 기본 공지 리프레쉬 시간 설정
				return Constants.instance.messageRefreshInterval;
			}
			return _systemMessageRefreshTime;
		}	
	}

	private static float _gameMessageRefreshTime = -1.0f;
	private float GameMessageRefreshTime
	{
		get
		{
			if (_gameMessageRefreshTime < 0.0f)
			{
				// 기본 공지 리프레쉬 시간 설정
				return Constants.instance.messageRefreshInterval;
			}
			return _gameMessageRefreshTime;
		}	
	}

	/// <summary>
	/// Each key is optional and a missing key leaves the previous interval untouched. For example,
	/// an ack with only SYSTEMMSG_INTERVAL_SEC = 30 sets system polling to 30 seconds while game
	/// polling keeps its current value. The ToJson/ToObject round trip converts whatever numeric
	/// JSON type the server sent into a float. The new value applies from the next wait, since the
	/// loops re-read the property each pass.
	/// </summary>
	public static void SetRefreshTime(JsonData ack)
	{
		if (ack.ContainsKey("SYSTEMMSG_INTERVAL_SEC"))
		{
			_systemMessageRefreshTime = JsonMapper.ToObject<float>(ack["SYSTEMMSG_INTERVAL_SEC"].ToJson());
		}

		if (ack.ContainsKey("GAMEMSG_INTERVAL_SEC"))
		{
			_gameMessageRefreshTime = JsonMapper.ToObject<float>(ack["GAMEMSG_INTERVAL_SEC"].ToJson());
		}
	}


	#region MonoBehaviour

	public override void OnReset() { }

	#endregion
	/// <summary>
	/// Both lists are cleared, so the first game-message reply after Init has a cutoff of
	/// DateTime.MinValue and every message in it is appended again.
	/// </summary>
	public override void Init(Intent it)
	{
		base.Init(it);
		
		this._systemMessage.Clear();
		this._gameMessage.Clear();
		
		// Stops any loops from an earlier Init before new ones start, so repeated Init calls do
		// not stack parallel polling loops.
		StopAllCoroutines();
		
		StartCoroutine(RequestSystemMessage());
		StartCoroutine(RequestGameMessage());
	}

	/// <summary>
	/// Requests first and waits afterwards, so a poll happens right after Init; the loop ends only
	/// when coroutines are stopped.
	/// </summary>
	private IEnumerator RequestSystemMessage()
	{
		while (true)
		{
			this.UpdateSystemMessage();
			yield return YieldInstructionCache.WaitForSeconds(this.SystemMessageRefreshTime);
		}
	}

	private IEnumerator RequestGameMessage()
	{
		while (true)
		{
			this.UpdateGameMessage();
			yield return YieldInstructionCache.WaitForSeconds(this.GameMessageRefreshTime);
		}
	}

	private void UpdateSystemMessage()
	{
		MessageService.RequestSystemMessageList((MaldivesResult result, SystemMessagePackage systemMessagePackage) =>
		{
			// A failed or empty reply leaves both the list and the badge exactly as they were.
			if (result.isSuccess == false || systemMessagePackage == null)
				return;

			List<SysMessage> messageList = systemMessagePackage.MessageList;

			// With a saved read list, the badge turns on if any current text is missing from it.
			// For example, saved ["A","B"] and current ["A","C"] turns it on because of "C", and
			// an empty current list turns it off. Without a saved list, the badge turns on for any
			// non-empty list.
			if (CommonUtil.HasKey(SavedSystemMessageKey))
			{
				List<string> savedMessages = CommonUtil.GetJson<List<string>>(SavedSystemMessageKey);
				bool unread = false;
				for (int i = 0; i < messageList.Count; i++)
				{
					if (!savedMessages.Contains(messageList[i].Message))
					{
						unread = true;
						break;
					}
				}

				if (unread)
					NotificationExtension.SetSystemMessage(true);
				else
					NotificationExtension.SetSystemMessage(false);
			}
			else if (messageList.Count > 0)
			{
				NotificationExtension.SetSystemMessage(true);
			}
			else
			{
				NotificationExtension.SetSystemMessage(false);
			}
			
			
			// Compares by position and text, so a reordered list with the same messages also
			// counts as changed.
			bool dirty = false;

			if (systemMessage.Count != messageList.Count)
			{
				dirty = true;
			}
			else
			{
				for (int i = 0; i < messageList.Count; i++)
				{
					// A null entry in the new list matches only a null entry at the same index in
					// the old list.
					if (messageList[i] == null)
					{
						if (systemMessage[i] != null)
						{
							dirty = true;
							break;
						}
						continue;
					}

					if (messageList[i].Message != systemMessage[i].Message)
					{
						dirty = true;
						break;
					}
				}
			}

			if (dirty)
			{
				// Listeners are called only on a real change, so unchanged polls trigger no
				// refresh.
				systemMessage = messageList;
				if (onSystemMessageReceived != null)
				{
					onSystemMessageReceived.Invoke();
				}
			}
		});
	}

	private void UpdateGameMessage()
	{
		MessageService.RequestGameMessageList((MaldivesResult result, GameMessagePackage gameMessagePackage) =>
		{
			if (result.isSuccess == false || gameMessagePackage == null)
				return;

			var messageList = gameMessagePackage.MessageList;
			// Sorts ascending by send date in place, so the newer messages appended below keep
			// chronological order in gameMessage.
			messageList.Sort((GameMessage message1, GameMessage message2) =>
			{
				return message1.sendDate.CompareTo(message2.sendDate);
			});

			// The cutoff is the send date of the last non-null stored message. Only strictly later
			// messages pass. With a stored cutoff of 10:00 and a reply holding 09:59, 10:00 and
			// 10:01, only 10:01 is appended, so a different message sent at the same instant as
			// the cutoff is skipped.
			int lastMessageIndex = GetLastMessageIndex();
			DateTime lastMessageSendTime = DateTime.MinValue;
			bool newGameMessageCame = false;

			if (lastMessageIndex >= 0)
			{
				lastMessageSendTime = gameMessage[lastMessageIndex].sendDate;
			}
			
			for (int i=0; i<messageList.Count; ++i)
			{
				var message = messageList[i];
				if (message.sendDate > lastMessageSendTime)
				{
					gameMessage.Add(message);
					newGameMessageCame = true;
				}
			}

			if (newGameMessageCame && onGameMesageReceived != null)
			{
				onGameMesageReceived.Invoke();
			}
		});
	}

	/// <summary>
	/// Walks forward from the index after prevIndex, skipping null entries; any prevIndex below -1
	/// is clamped so the scan starts at 0. For [m0, null, m2], prev 0 returns 2, prev 2 returns -1,
	/// and prev -1 returns 0.
	/// </summary>
	public int GetNextMessageIndex(int prevIndex)
	{
		int nextIndex = prevIndex + 1;
		if (nextIndex < 0)
		{
			nextIndex = 0;
		}

		for (; nextIndex < this.gameMessage.Count; ++nextIndex)
		{
			if (this.gameMessage[nextIndex] != null)
			{
				return nextIndex; 
			}
		}
		return -1;
	}

	/// <summary>
	/// Scans from the end and skips trailing nulls; returns -1 for an empty or all-null list.
	/// </summary>
	public int GetLastMessageIndex()
	{
		for (int i = this.gameMessage.Count - 1; i >= 0; --i)
		{
			if (this.gameMessage[i] != null)
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Message types not listed in the switch produce an empty string. Every box, shop and clan
	/// acquisition type shares one builder. The order of arguments passed to each Format call must
	/// match the placeholders of its string-table entry.
	/// </summary>
	public static string BuildMessage(GameMessage message)
	{
		string msg = string.Empty;
		
		switch(message.Type)
		{
			case eSystemMessageType.SHOP_TIMEBOX:
			case eSystemMessageType.SHOP_VICTORYPACK:
			case eSystemMessageType.SHOP_ROTATION:
			case eSystemMessageType.SHOP_MILEAGE:
			case eSystemMessageType.SHOP_CRM:
			case eSystemMessageType.RANKER_BOX:
			case eSystemMessageType.LEAGUE_ENDREWARD_BOX:
			case eSystemMessageType.CLAN_DAILY_BOX:
			case eSystemMessageType.CLAN_HAPPY_BOX:
			{
				msg = BuildGearAcquisitionMessage(message);
			}
			break;

			case eSystemMessageType.SHOP_CHANGE_GEAR_OPTION:
			{
				// The gear row is looked up by the message's item id, while the grade text key is
				// built from the item's rarity on the message itself.
				GearItemData itemData = BaseTable<int, GearItemData, GearItemContainer, GearItemTable>.Instance.Get(message.GearItem.id);

				string nickName = message.Name;
				string premiumGearDesc = GetPremiumDesc(itemData.premiumGear);
				string gearGradeDesc = StringTable.Instance.GetItem(string.Format("Common_EquipGrade_{0}", message.GearItem.Rarity));
				string gearNameLink = StringTable.Instance.Format("Common_ItemNameLink", StringTable.Instance.GetItem(itemData.nameID));
				// SystemMessageTable derives the lowest option rarity and the option count from
				// the message type and the gear item; the rarity picks the option-grade text key.
				int lowRarityOption = SystemMessageTable.Instance.GetLowRarity(message.Type, message.GearItem);
				string lowRarityDesc = StringTable.Instance.GetItem(string.Format("Common_GearOptionGrade_{0}", lowRarityOption));
				int optionCount = SystemMessageTable.Instance.GetOptionCount(message.Type, message.GearItem);

				msg = StringTable.Instance.Format("BaseString_AccomplishmentSystemMessage_ChangeGearOption", nickName, gearGradeDesc, premiumGearDesc, gearNameLink, lowRarityDesc, optionCount);
			}
			break;

			case eSystemMessageType.SQUAD_GEAR_GRADEUP:
			{
				GearItemData itemData = BaseTable<int, GearItemData, GearItemContainer, GearItemTable>.Instance.Get(message.GearItem.id);

				string nickname = message.Name;
				string premiumGradeDsc = GetPremiumDesc(itemData.premiumGear);
				string gradeDsc = StringTable.Instance.GetItem(string.Format("Common_EquipGrade_{0}", message.GearItem.Rarity));
				string itemName = StringTable.Instance.Format("Common_ItemNameLink", StringTable.Instance.GetItem(itemData.nameID));

				msg = StringTable.Instance.Format("BaseString_AccomplishmentSystemMessage_GearGradeUp", nickname, premiumGradeDsc, gradeDsc, itemName);
			}
			break;

			case eSystemMessageType.VIP_GET_SPONSOR:
			{
				// For the VIP types, Value is used as an achievement id that selects the VIP row.
				VipData vipData = BaseTable<int, VipData, VipContainer, VipTable>.Instance.GetVipDataByAchvId(message.Value);

				string nickname = message.Name;
				string vipName = StringTable.Instance.Format("Common_ItemNameLink", StringTable.Instance.GetItem(vipData.Name));

				msg = StringTable.Instance.Format("BaseString_AccomplishmentSystemMessage_GetSponsor", nickname, vipName);
			}
			break;

			case eSystemMessageType.VIP_UPGRADE_SPONSOR:
			{
				VipData vipData = BaseTable<int, VipData, VipContainer, VipTable>.Instance.GetVipDataByAchvId(message.Value);
				VipGradeType gradeType = BaseTable<int, VipData, VipContainer, VipTable>.Instance.GetVipGradeByAchvId(message.Value);

				string nickname = message.Name;
				string vipName = StringTable.Instance.Format("Common_ItemNameLink", StringTable.Instance.GetItem(vipData.Name));
				// The grade text key ends with the enum's name, so a renamed enum member needs a
				// matching string-table key.
				string gradeDsc = StringTable.Instance.GetItem(string.Format("Common_GradeDescForIcon_{0}", gradeType.ToString()));

				msg = StringTable.Instance.Format("BaseString_AccomplishmentSystemMessage_UpgradeSponsor", nickname, vipName, gradeDsc);
			}
			break;
		}
		
		return msg;
	}

	/// <summary>
	/// Nickname, grade, premium text and item link are built once for all types; the switch only
	/// fills acquisitionReason. When a box or CRM row is missing, the reason stays empty but the
	/// full message is still formatted.
	/// </summary>
	private static string BuildGearAcquisitionMessage(GameMessage message)
	{
		var itemData = BaseTable<int, GearItemData, GearItemContainer, GearItemTable>.Instance.Get(message.GearItem.id);

		string nickname = message.Name;
		string acquisitionReason = string.Empty;
		string gradeDsc = StringTable.Instance.GetItem(string.Format("Common_EquipGrade_{0}", message.GearItem.Rarity));
		string premiumGradeDsc = GetPremiumDesc(itemData.premiumGear);
		string itemName = StringTable.Instance.Format("Common_ItemNameLink", StringTable.Instance.GetItem(itemData.nameID));


		switch (message.Type)
		{
			case eSystemMessageType.SHOP_TIMEBOX:
			{
				// For the box-based types, Value is read as a box id, and the tier and name texts
				// fill the reason template.
				BoxData boxData = BoxTable.Instance.GetBoxData(message.Value);
				if (boxData == null)
				{
					break;
				}
				string boxTier = StringTable.Instance.GetItem(boxData.BoxTier);
				string boxName = StringTable.Instance.GetItem(boxData.BoxName);
				acquisitionReason = StringTable.Instance.Format("Common_ReasonForAcquisition_TimeBox", boxTier, boxName);
			}
			break;
			case eSystemMessageType.SHOP_VICTORYPACK:
			{
				BoxData boxData = BoxTable.Instance.GetBoxData(message.Value);
				if (boxData == null)
				{
					break;
				}
				string boxTier = StringTable.Instance.GetItem(boxData.BoxTier);
				string boxName = StringTable.Instance.GetItem(boxData.BoxName);
				acquisitionReason = StringTable.Instance.Format("Common_ReasonForAcquisition_VictoryPackageBox", boxTier, boxName);
			}
			break;
			case eSystemMessageType.SHOP_ROTATION:
			{
				// The rotation shop reason needs no table lookup, so Value is not read for this
				// type.
				acquisitionReason = StringTable.Instance.GetItem("Common_ReasonForAcquisition_RotationShop");
			}
			break;
			case eSystemMessageType.SHOP_MILEAGE:
			{
				BoxData boxData = BoxTable.Instance.GetBoxData(message.Value);
				if (boxData == null)
				{
					break;
				}
				string boxTier = StringTable.Instance.GetItem(boxData.BoxTier);
				string boxName = StringTable.Instance.GetItem(boxData.BoxName);
				acquisitionReason = StringTable.Instance.Format("Common_ReasonForAcquisition_ShopBox", boxTier, boxName);
			}
			break;
			case eSystemMessageType.SHOP_CRM:
			{
				// For SHOP_CRM, Value is read as a CRM product id instead of a box id.
				CRMProductData crmData = CRMProductTable.Instance.GetCRMData(message.Value);
				if (crmData == null)
				{
					break;
				}
				string crmName = StringTable.Instance.GetItem(crmData.ProductName);
				acquisitionReason = StringTable.Instance.Format("Common_ReasonForAcquisition_CRMProduct", crmName);
			}
			break;
			case eSystemMessageType.LEAGUE_ENDREWARD_BOX:
			{
				BoxData boxData = BoxTable.Instance.GetBoxData(message.Value);
				if (boxData == null)
				{
					break;
				}
				string boxTier = StringTable.Instance.GetItem(boxData.BoxTier);
				string boxName = StringTable.Instance.GetItem(boxData.BoxName);
				acquisitionReason = StringTable.Instance.Format("Common_ReasonForAcquisition_LeagueEndRewardBox", boxTier, boxName); 
			} 
			break;
			case eSystemMessageType.CLAN_DAILY_BOX:
			{
				BoxData boxData = BoxTable.Instance.GetBoxData(message.Value);
				if (boxData == null)
				{
					break;
				}
				string boxTier = StringTable.Instance.GetItem(boxData.BoxTier);
				string boxName = StringTable.Instance.GetItem(boxData.BoxName);
				acquisitionReason = StringTable.Instance.Format("Common_ReasonForAcquisition_ClanDailyBox", boxTier, boxName);
			}
			break;
			case eSystemMessageType.CLAN_HAPPY_BOX:
			{
				BoxData boxData = BoxTable.Instance.GetBoxData(message.Value);
				if (boxData == null)
				{
					break;
				}
				string boxTier = StringTable.Instance.GetItem(boxData.BoxTier);
				string boxName = StringTable.Instance.GetItem(boxData.BoxName);
				acquisitionReason = StringTable.Instance.Format("Common_ReasonForAcquisition_ClanHappyBox", boxTier, boxName);
			}
			break;
			case eSystemMessageType.RANKER_BOX:
			{
				BoxData boxData = BoxTable.Instance.GetBoxData(message.Value);
				if (boxData == null)
				{
					break;
				}
				string boxTier = StringTable.Instance.GetItem(boxData.BoxTier);
				string boxName = StringTable.Instance.GetItem(boxData.BoxName);
				acquisitionReason = StringTable.Instance.Format("Common_ReasonForAcquisition_RankerBox", boxTier, boxName);
			}
			break;
		}

		// Argument order here is nickname, reason, grade, premium text, then item link.
		return StringTable.Instance.Format("BaseString_AccomplishmentSystemMessage_Gear", nickname, acquisitionReason, gradeDsc, premiumGradeDsc, itemName);
	}

	private static string GetPremiumDesc(PremiumGearType subGrade)
	{
		string premiumGradeDsc = string.Empty;
		// The key ends with the enum member's name, so each premium type needs its own
		// string-table entry.
		string key = string.Format("Common_AcquisitionGearCheckPremium_{0}", subGrade.ToString());
		premiumGradeDsc = StringTable.Instance.GetItem(key);
		
		return premiumGradeDsc;
	}

	/// <summary>
	/// Stores the texts of whatever list the last successful poll delivered. It does not touch the
	/// badge itself; the next UpdateSystemMessage poll compares against these texts to clear or set
	/// it.
	/// </summary>
	public void SaveCurrentSystemMesssageAsRead()
	{
		if (systemMessage != null)
			CommonUtil.SetJson(SavedSystemMessageKey, systemMessage.ConvertAll(message => message.Message));
	}
}
