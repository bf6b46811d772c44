/*
 * Builds a UI notification from a table entry looked up by id. Create copies the localized title,
 * a count-formatted singular or plural text, the icon, the sound and the priority into a new
 * instance. Notify then hands the finished object to the UI manager for display. When the id has
 * no table entry these fields stay null or zero, but count is stored in every case.
 */
using Evdebex.Xml;

namespace Champion.UI
{
    public class Notification
    {
        public static readonly float DefaultDuration = 1.0f;

        public string     id       { get; private set; }
        public string     icon     { get; private set; }
        public string     title    { get; private set; }
        public string     text     { get; private set; }
        public int        priority { get; private set; }
        public bool       isTexture { get; private set; }
        public string     audioName { get; private set; }

        public int count { get; private set; }

        private Notification(string id)
        {
            this.id = id;
        }
        
        /// <summary>
        /// Shorthand for a single-item notification: count 1 with counting on, so the singular text
        /// is chosen.
        /// </summary>
        public static Notification Create(string id)
        {
            return Create(id, 1, true);
        }

        public static Notification Create(string id, int count, bool isCount = true)
        {
            Notification notification = new Notification(id);
            NotificationData data = NotificationTable.Get(id);
            if (data != null)
            {
                var stringTable = Evdebex.StringTable.StringTable.Instance;
                if ( stringTable.IsExist(data.titleId) )
                {
                    string title = stringTable.GetItem(data.titleId);
                    notification.SetTitle(title);
                }
                // When isCount is false no text is set at all, so text stays null unless SetText
                // is called later.
                if ( isCount )
                {
                    // Plural is chosen only for counts above one and only if a plural string
                    // exists. For example, count 3 with no plural entry falls back to the singular
                    // id, formatted with 3.
                    bool isPlural = count > 1;
                    string textId = data.textIdSingular;
                    if ( isPlural && stringTable.IsExist(data.textIdPlural) )
                    {
                        textId = data.textIdPlural; 
                    }
                    if ( stringTable.IsExist(textId) )
                    {
                        string text = stringTable.Format(textId, count);
                        notification.SetText(text);
                    }
                }
                // Table icons are always treated as sprite names, not textures.
                notification.SetIcon(data.iconName, false);
                notification.SetAudioName(data.audioName);
                notification.SetPriority(data.priority);
            }
            notification.count = count;
            return notification;
        }

        public void SetIcon(string name, bool texture)
        {
            icon = name;
            isTexture = texture;
        }

        public void SetTitle(string title)
        {
            this.title = title;
        }

        public void SetText(string text)
        {
            this.text = text;               
        }

        public void SetPriority(int priority)
        {
            this.priority = priority;
        }

        public void SetAudioName(string name)
        {
            audioName = name;
        }

        /// <summary>
        /// Does nothing when the UI manager is not available, so the notification is dropped.
        /// </summary>
        public void Notify()
        {
            if ( UIManager.available )
            {
                UIManager.instance.Add(this);
            }
        }
    }
}
