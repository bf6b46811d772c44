using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using TelteRex;
using TelteRex.Consts;
using TelteRex.Core.MaldivesWWW;
using TelteRex.LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Sends the game's requests to the account server and owns the coroutines of the SDK layer.
/// A request is an HTTP POST of the body's JSON text to Config.accountServerUrl + "/" + path;
/// after login it carries SESSION_KEY, MEMBER_IDX and GAME_TOKEN as headers. The answer is
/// {"RESULT_CODE": n, "RESULT_MSG": "...", "ACK": {...}}: 0 is success, any other code a server
/// error. No answer, a non-200 answer or one that is not that JSON is a client error; nothing
/// throws to the caller.
/// </summary>
public class TelteRexController : MonoSingleton<TelteRexController>
{
	private static readonly string[] SessionKeys = { "SESSION_KEY", "MEMBER_IDX", "GAME_TOKEN" };

	private readonly Dictionary<string, string> _session = new Dictionary<string, string>();
	private readonly Dictionary<string, string> _lastLoginAck = new Dictionary<string, string>();
	private int _generation;

	public static TelteRexController Instance { get { return instance; } }

	/// <summary>Raised by Restart before the managers are reset.</summary>
	public event Action OnSystemReset;

	public void SendPacket(string path, JsonData req, ResultListener listener)
	{
		StartCoroutine(Send(path, req, listener));
	}

	private IEnumerator Send(string path, JsonData req, ResultListener listener)
	{
		int generation = _generation;
		Config config = MonoSingleton<Config>.instance;
		Dictionary<string, string> headers = new Dictionary<string, string>(_session);
		headers["Content-Type"] = "application/json";
		byte[] body = Encoding.UTF8.GetBytes(req == null ? "{}" : req.ToJson());
		DateTime deadline = DateTime.UtcNow.AddSeconds(config.wwwTimeoutSeconds);

		MaldivesResult result;
		JsonData ack = null;
		WWW www = new WWW(config.accountServerUrl + "/" + path, body, headers);
		while (!www.isDone && DateTime.UtcNow < deadline)
			yield return null;

		if (!www.isDone)
			result = MaldivesResult.CreateError(ClientErrorResultCode.TimeoutError, "no answer from " + path);
		else if (!string.IsNullOrEmpty(www.error))
			result = MaldivesResult.CreateError(ClientErrorResultCode.NetworkError, www.error);
		else
			result = ReadAnswer(www.text, out ack);
		www.Dispose();

		// An answer to a request sent before Restart belongs to the old session: dropped.
		if (generation != _generation)
			yield break;
		if (result.isSuccess && ack != null && ack.ContainsKey("SESSION_KEY"))
		{
			_lastLoginAck.Clear();
			foreach (string key in SessionKeys)
				if (ack.ContainsKey(key))
					_lastLoginAck[key] = Text(ack[key]);
		}
		if (listener != null)
			listener(result, req, ack);
	}

	private static MaldivesResult ReadAnswer(string text, out JsonData ack)
	{
		ack = null;
		JsonData answer;
		try
		{
			answer = JsonMapper.ToObject(text);
		}
		catch (Exception e)
		{
			return MaldivesResult.CreateError(ClientErrorResultCode.InvalidResponse, e.Message);
		}
		if (answer == null || !answer.IsObject || !answer.ContainsKey("RESULT_CODE"))
			return MaldivesResult.CreateError(ClientErrorResultCode.InvalidResponse, text);

		if (answer.ContainsKey("ACK") && answer["ACK"] != null && answer["ACK"].IsObject)
			ack = answer["ACK"];
		int code = (int)answer["RESULT_CODE"];
		if (code == 0)
		{
			if (ack == null)
				ack = JsonMapper.ToObject("{}");
			return MaldivesResult.CreateSuccess();
		}
		string message = answer.ContainsKey("RESULT_MSG") && answer["RESULT_MSG"] != null ? Text(answer["RESULT_MSG"]) : null;
		return MaldivesResult.CreateError(MaldivesResult.ErrorLevel.ERROR, MaldivesResult.ErrorTag.SERVER, code, message);
	}

	private static string Text(JsonData value)
	{
		return value == null ? null : value.IsString ? (string)value : value.ToJson();
	}

	/// <summary>GameService calls this after a successful login: later requests carry its session.</summary>
	public void OnLogin()
	{
		foreach (KeyValuePair<string, string> pair in _lastLoginAck)
			_session[pair.Key] = pair.Value;
	}

	/// <summary>
	/// Starts the game again: the session ends, answers still on their way are dropped, the
	/// OnSystemReset listeners and every manager's OnReset run, and the first scene loads.
	/// </summary>
	public void Restart()
	{
		_generation++;
		_session.Clear();
		_lastLoginAck.Clear();
		if (OnSystemReset != null)
			OnSystemReset();
		foreach (MonoSingleton singleton in FindObjectsOfType<MonoSingleton>())
			singleton.OnReset();
		SceneManager.LoadScene(0);
	}
}
