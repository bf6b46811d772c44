/*
 * Shows queued system messages one at a time. Each frame, unless a tutorial is running, it either
 * advances the current message or pops the next one from SystemMessageManager and spawns an item
 * under the anchor. The spawned item calls back OnDestroyMessage, which destroys it and clears the
 * slot so the next message can appear.
 */
using Evdebex.SystemMessage;
using UnityEngine;

public class UISlideMessageBehavior : MonoBehaviour {
	[SerializeField] private UISystemMessageItem _itemPrefab;
	[SerializeField] private SystemMessage[] _slideMessages;
	[SerializeField] private Transform _anchor;

	private UISystemMessageItem _curMessage;

    void OnDisable()
    {
        if(_curMessage != null)
        {
            GameObjectUtils.SafeDestroy(_curMessage.gameObject);
        }
        // Also destroys any other message items under this object, so re-enabling starts with none
        // showing.
        UISystemMessageItem[] items;
        items = GetComponentsInChildren<UISystemMessageItem>();
        for (int i = 0; i < items.Length; i++)
        {
            GameObjectUtils.SafeDestroy(items[i].gameObject);
        }
        _curMessage = null;
    }

	private void OnDestroyMessage() {
		GameObjectUtils.SafeDestroy(_curMessage.gameObject);
		_curMessage = null;
	}

	private void Update() {
        if(MonoSingleton<TutorialManager>.available)
        {
            if(MonoSingleton<TutorialManager>.instance.isTutorial)
            {
                return;
            }
        }

		// While a message is showing, nothing new is popped; it advances only when both its
		// IsLastMessage and IsExistMessage flags are true.
		if (_curMessage != null) {
			if (_curMessage.IsLastMessage && _curMessage.IsExistMessage) {
				_curMessage.nextMessage();
			}
			return;
		}

		SystemMessage systemMessage = MonoSingleton<SystemMessageManager>.instance.PopMessage();
		if (systemMessage == null)
			return;

		_curMessage = GameObjectUtils.AttatchObject<UISystemMessageItem>(_anchor, _itemPrefab.gameObject);
		_curMessage.SetMessageData(systemMessage.Message, systemMessage.ExpireSeconds,MonoSingleton<SystemMessageManager>.instance.lastExpireSecs);
		_curMessage._onMessageDestroy = OnDestroyMessage;
	}
}
