using Evdebex.InGame;
using System.Collections.Generic;

namespace Champion.CharacterComponent
{
    public class CustomAnimationSystem
    {
        class Container
        {
            /// <summary>
            /// The SortedList is keyed by priority, so the last entry has the highest priority.
            /// Adding a priority that already exists under the same state throws.
            /// </summary>
            public SortedList<int, string> animations = new SortedList<int, string>();

            public string current
            {
                get
                {
                    int index = animations.Count - 1;
                    if (index >= 0 && index < animations.Count)
                        return animations.Values[index];

                    return null;
                }
            }

            public void Add(int priority, string animName)
            {
                animations.Add(priority, animName);
            }

            public void Remove(string animName)
            {
                // Only the first entry with this name is removed; any duplicates under other
                // priorities stay.
                int index = animations.IndexOfValue(animName);
                if (index >= 0 && index < animations.Count)
                    animations.RemoveAt(index);
            }

            public void Clear()
            {
                animations.Clear();
            }
        }

        Dictionary<BoxerState, Container> items = new Dictionary<BoxerState, Container>();

        /// <summary>
        /// Returns null when the state has no entries or its list was cleared.
        /// </summary>
        public string Get(BoxerState state)
		{
            Container container = null;
            items.TryGetValue(state, out container);
            return container != null ? container.current : null;
		}

        /// <summary>
        /// 애니메이션을 추가한다.
        /// Get을 하면 Set해서 우선도가 제일 높은 것을 반환해준다.
        /// 우선도는 소드 스킬의 타이밍에 따라 달라질 수 있고,
        /// 우선도가 상향될때 해당 애니메이션 출력을 위해서 클래스 외부에서 Reset (Set if possible) 해준다.
        /// </summary>
		public void Set(BoxerState state, string animName, int priority)
		{
            if (string.IsNullOrEmpty(animName))
                return;

            Container container = null;
            items.TryGetValue(state, out container);
            if (container == null)
			{
                container = new Container();
                items.Add(state, container);
			}

            container.Add(priority, animName);
		}

        /// <summary>
        /// state에 해당하는 애니메이션 리스트를 정리한다.
        /// </summary>
        public void Reset(BoxerState state)
		{
            Container container = null;
            items.TryGetValue(state, out container);
            if (container != null)
                container.Clear();
        }

        /// <summary>
        /// 특정 기간에만 설정한 리스트에서 제거한다.
        /// ex) 소드 스킬 회피
        /// </summary>
        public void Reset(BoxerState state, string animName)
		{
            if (string.IsNullOrEmpty(animName))
                return;

            Container container = null;
            items.TryGetValue(state, out container);
            if (container != null)
                container.Remove(animName);
        }
	}
}
