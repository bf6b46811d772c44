using System;
using System.Collections.Generic;
using Evdebex.Notification;
using TelteRex.LitJson;
using UnityEngine;

namespace TelteRex
{
	/// <summary>
	/// The player's push settings (per type, and at night) as the login ack gives them, changed
	/// through the server, and the local alarms the game schedules. The device shows nothing here:
	/// an alarm is only kept with its due time.
	/// </summary>
	public class MaldivesNotification : MaldivesBase<MaldivesNotification>
	{
		private readonly Dictionary<NotificationTypes, bool> _allowed = new Dictionary<NotificationTypes, bool>();
		private readonly HashSet<NotificationTypes> _inactive = new HashSet<NotificationTypes>();
		private readonly Dictionary<NotificationTypes, DateTime> _scheduled = new Dictionary<NotificationTypes, DateTime>();
		private bool _midnightAllowed = true;

		public string NotificationDeviceID { get; private set; }

		/// <summary>Registers the device for pushes; its id goes with the login.</summary>
		public void Registeration()
		{
			NotificationDeviceID = SystemInfo.deviceUniqueIdentifier;
		}

		public void InitNotifications(List<NotificationItem> items)
		{
			_allowed.Clear();
			if (items == null)
				return;
			foreach (NotificationItem item in items)
			{
				_allowed[item.NotificationID] = item.isAllow;
				_midnightAllowed = item.isMidnightAllow;
			}
		}

		/// <summary>A type the server never mentioned is allowed.</summary>
		public bool IsAllowedNotification(NotificationTypes type)
		{
			bool allowed;
			return !_allowed.TryGetValue(type, out allowed) || allowed;
		}

		public bool IsAllwedMidnightNotification()
		{
			return _midnightAllowed;
		}

		public void AllowNotification(NotificationTypes type, bool allow)
		{
			_allowed[type] = allow;
			JsonData req = new JsonData();
			req["NOTIFICATION_ID"] = (int)type;
			req["IS_ALLOW"] = allow;
			TelteRexController.Instance.SendPacket("Notification/RequestUpdateNotificationAllow", req, null);
		}

		public void MidnightAllowNotification(bool allow)
		{
			_midnightAllowed = allow;
			JsonData req = new JsonData();
			req["IS_MIDNIGHT_ALLOW"] = allow;
			TelteRexController.Instance.SendPacket("Notification/RequestUpdateNotificationMidnightAllow", req, null);
		}

		public void ActiveLocalNotification(NotificationTypes type)
		{
			_inactive.Remove(type);
		}

		public void UnactiveLocalNotification(NotificationTypes type)
		{
			_inactive.Add(type);
		}

		public void RegisterLocalNotification(NotificationTypes type, string title, string message, int seconds)
		{
			if (_inactive.Contains(type) || !IsAllowedNotification(type))
				return;
			_scheduled[type] = DateTime.UtcNow.AddSeconds(seconds);
			Debug.Log(string.Format("local notification {0} in {1}s: {2} / {3}", type, seconds, title, message));
		}

		public void UnregisterLocalNotification(NotificationTypes type)
		{
			_scheduled.Remove(type);
		}

		/// <summary>The first training is where a device would ask leave to notify; nothing to ask here.</summary>
		public void OnTrainingStart()
		{
		}
	}
}
