/*
 * Queues notifications by id and plays them one at a time through a single UINotification loaded
 * from a prefab under the given parent. Add groups items into one set per id. Each Update, when
 * nothing is playing and either items are queued or a rewind was requested, it picks the id with
 * the lowest priority number in NotificationTable. It then merges that id's items into one,
 * removes the id and plays the result. Rewind stops the current notification so that the next
 * Update starts playback again.
 */
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

namespace Champion.UI
{
    public class UINotificationManager {
        private Transform group;
        private UINotification current;
        private bool rewind;

        /// <summary>
        /// Pending notifications keyed by id; the HashSet drops repeats according to the
        /// Notification type's own equality.
        /// </summary>
        private Dictionary<string, HashSet<Notification>> items = new Dictionary<string, HashSet<Notification>>();

        public UINotificationManager(Transform parent)
        {
            string path = "prefabs/ui/common/notification";
            GameObject prefab = ResourceManager.LoadPrefab(path);
            GameObject obj = parent.AttatchObject(prefab);
            UIPanel panel = obj.GetComponent<UIPanel>();
            group = panel.transform;
            current = obj.GetComponentInChildren<UINotification>();
            // The shared notification object starts inactive until the first Play.
            current.gameObject.SetActive(false);
            NotificationTable table = NotificationTable.Load();
        }
        public bool isPlaying
        {
            get { return current != null && current.isPlaying; }
        }
        public bool isEmpty
        {
            get { return items.Count == 0; }
        }

        public void Add(Notification newItem)
        {
            if (newItem == null)
                return;

            HashSet<Notification> notifications = null;
            items.TryGetValue(newItem.id, out notifications);
            if(notifications == null)
            {
                notifications = new HashSet<Notification>();
                items.Add(newItem.id, notifications);
            }
            if (notifications.Contains(newItem))
                return;

            notifications.Add(newItem);
        }

        public void Update()
        {
            // A rewind with an empty queue still calls Play, with notification left null, so the
            // current notification is played again.
            bool request = rewind || isEmpty == false;
            if (isPlaying || request == false)
                return;

            Notification notification = null;
            if(isEmpty == false)
            {
                // int.MaxValue stands for "no table row found"; for example, priorities 3 and 1
                // pick the id with 1, and on a tie the first id seen is kept.
                int priority = int.MaxValue;
                string target = string.Empty;
                foreach (var entry in items)
                {
                    var data = NotificationTable.Get(entry.Key);
                    if (data == null)
                        continue;

                    int current = NotificationTable.Get(entry.Key).priority;
                    if (current < priority)
                    {
                        priority = current;
                        target = entry.Key;
                    }
                }

                if(priority != int.MaxValue)
                {
                    var merges = items[target].ToArray();
                    notification = Merge(merges);
                    items.Remove(notification.id);
                }
                else
                {
                    // When no queued id has a table row, the first item of the first set is played
                    // alone, and its whole id entry is dropped.
                    foreach (var entry in items.Values)
                    {
                        notification = entry.ToArray()[0];
                        items.Remove(notification.id);
                        break;
                    }
                }
            }

            if(current != null)
            {
                if(notification != null)
                    current.Set(notification);

                current.Play();
            }

            rewind = false;
        }

        public void Rewind()
        {
            if (isPlaying == false)
                return;

            rewind = true;
            if(current != null)
                current.Stop();
        }

        /// <summary>
        /// Several items of one id become a single new notification whose count is their sum, with
        /// the first item's id and icon; for example, counts 2 and 3 give 5. A single item is
        /// returned as it is.
        /// </summary>
        private Notification Merge(Notification[] merges)
        {
            if (merges == null || merges.Length == 0)
                return null;

            Notification first = merges[0];
            if (merges.Length == 1)
                return first;

            int count = 0;
            for (int i = 0; i < merges.Length; i++)
                count += merges[i].count;

            Notification notification = Notification.Create(first.id, count, true);
            notification.SetIcon(first.icon, first.isTexture);

            return notification;
        }
    }

} //namespace Champion.UI
