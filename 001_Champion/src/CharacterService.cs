using TelteRex;
using TelteRex.Core;
using TelteRex.LitJson;

/// <summary>
/// Character creation and profile changes: a recommended nickname, the nickname check, creating
/// the character and buying a name or country change. The ack goes to the caller.
/// </summary>
public static class CharacterService
{
	public delegate void OnRecommendNickname(MaldivesResult result, string nickname);
	public delegate void OnCheckName(MaldivesResult result);
	public delegate void OnCreateCharacter(MaldivesResult result, int faceItemId);
	public delegate void OnChangeUserProfile(MaldivesResult result);

	public static void RequestRecommentNickname(OnRecommendNickname callback)
	{
		TelteRexController.Instance.SendPacket("Character/RequestRecommendNickname", new JsonData(), (MaldivesResult result, JsonData req, JsonData ack) =>
		{
			string name = result.isSuccess && ack != null && ack.ContainsKey("USER_NAME") ? (string)ack["USER_NAME"] : null;
			if (callback != null)
				callback(result, name);
		});
	}

	/// <summary>Fails with the server's code when the name is taken (15003) or not allowed.</summary>
	public static void RequestCheckDuplicatedName(string nickname, OnCheckName callback)
	{
		JsonData request = new JsonData();
		request["USER_NAME"] = nickname;
		TelteRexController.Instance.SendPacket("Character/requestCheckValidateNickname", request, (MaldivesResult result, JsonData req, JsonData ack) =>
		{
			if (callback != null)
				callback(result);
		});
	}

	public static void RequestCreateCharacter(string nickname, string introMessage, string country, int faceId, OnCreateCharacter callback)
	{
		JsonData request = new JsonData();
		request["USER_NAME"] = nickname;
		request["COUNTRY"] = country;
		request["USER_INTRO_MSG"] = introMessage;
		request["FACE_ID"] = faceId;
		TelteRexController.Instance.SendPacket("Character/RequestCreateCharacter", request, (MaldivesResult result, JsonData req, JsonData ack) =>
		{
			int face = faceId;
			if (result.isSuccess && ack != null)
			{
				if (ack.ContainsKey("FACE_ID"))
					face = (int)ack["FACE_ID"];
				MonoSingleton<PCDataManager>.instance.RefreshProfile(ack, true);
			}
			if (callback != null)
				callback(result, face);
		});
	}

	/// <summary>Buys a profile change: changeType CHANGE_NAME or CHANGE_COUNTRY with the new value.</summary>
	public static void RequestChangeUserProfile(int productId, string changeType, string value, OnChangeUserProfile callback)
	{
		JsonData request = new JsonData();
		request["PRODUCT_ID"] = productId;
		request["CHANGE_TYPE"] = changeType;
		request["CHANGE_VALUE"] = value;
		TelteRexController.Instance.SendPacket("Character/requestChangeUserProfile", request, (MaldivesResult result, JsonData req, JsonData ack) =>
		{
			if (result.isSuccess && ack != null)
				MonoSingleton<PCDataManager>.instance.RefreshProfile(ack, true);
			if (callback != null)
				callback(result);
		});
	}
}
