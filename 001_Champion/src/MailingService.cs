/*
 * Sends the player's newsletter status, register and unregister requests to an e-mail API whose
 * address comes from the game data given to Init. Each request goes through Send as a form post
 * carrying the member number and its hashed key. GetStatus, Register and Unregister update
 * isRegistered from the reply before passing it to the caller.
 */
using System;
using System.Text.RegularExpressions;
using ApiEmailVerify.Helper;
using TelteRex.LitJson;
using UnityEngine.Networking;

/// <summary>
/// The e-mail newsletter registration. Game/requestGameData brings the e-mail API's address and
/// the hashing salt and rounds (Init); status, register and unregister go to that API through
/// ApiEmailController, which reads its {result, usn} replies.
/// </summary>
public static class MailingService
{
	static string apiUrl;

	public static string hashSalt { get; private set; }
	public static int hashCount { get; private set; }
	/// <summary>
	/// A missing or empty address from Init disables every request.
	/// </summary>
	public static bool isEnabled { get { return !string.IsNullOrEmpty(apiUrl); } }
	public static bool isRegistered { get; private set; }
	public static bool receivedReward { get; private set; }

	public static void Init(JsonData ack)
	{
		apiUrl = ack.ContainsKey("EMAIL_API_URL") ? (string)ack["EMAIL_API_URL"] : null;
		hashSalt = ack.ContainsKey("EMAIL_HASH_SALT") ? (string)ack["EMAIL_HASH_SALT"] : string.Empty;
		// The hash count defaults to 1 when the game data lacks it.
		hashCount = ack.ContainsKey("EMAIL_HASH_COUNT") ? (int)ack["EMAIL_HASH_COUNT"] : 1;
		receivedReward = ack.ContainsKey("EMAIL_REWARD_RECEIVED") && (bool)ack["EMAIL_REWARD_RECEIVED"];
	}

	public static bool IsValidAddress(string address)
	{
		return !string.IsNullOrEmpty(address) && Regex.IsMatch(address, @"^[^@\s]+@[^@\s]+\.[^@\s]+$");
	}

	/// <summary>Whether this player's address is registered (result 0 means it is).</summary>
	public static void GetStatus(ApiEmailController.OnResponse callback)
	{
		Send("status", null, result =>
		{
			// Set either way, so a failed status call also marks the player unregistered.
			isRegistered = result.isSuccess;
			if (callback != null)
				callback(result);
		});
	}

	public static void Register(string address, ApiEmailController.OnResponse callback)
	{
		Send("register", address, result =>
		{
			if (result.isSuccess)
				isRegistered = true;
			if (callback != null)
				callback(result);
		});
	}

	public static void Unregister(ApiEmailController.OnResponse callback)
	{
		Send("unregister", null, result =>
		{
			if (result.isSuccess)
				isRegistered = false;
			if (callback != null)
				callback(result);
		});
	}

	static void Send(string action, string address, ApiEmailController.OnResponse callback)
	{
		if (!isEnabled)
		{
			// With no API address, nothing is sent and the callback gets a new, default Result at
			// once.
			if (callback != null)
				callback(new ApiEmailController.Result());
			return;
		}
		long usn = MonoSingleton<PCDataManager>.instance.MEMBER_IDX;
		// The key is the hash of the member number; a null hash is sent as an empty key, as in
		// "usn=42&key=".
		string form = "usn=" + usn + "&key=" + Uri.EscapeDataString(HashHelper.GetHashString(usn.ToString()) ?? string.Empty);
		if (address != null)
			form += "&email=" + Uri.EscapeDataString(address);
		// Trimming keeps a base address that ends in '/' from doubling the slash before the
		// action.
		UnityWebRequest request = UnityWebRequest.Post(apiUrl.TrimEnd('/') + "/" + action, form);
		MonoSingleton<ApiEmailController>.instance.Send(request, callback);
	}
}
