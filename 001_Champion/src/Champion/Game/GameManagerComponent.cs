/*
 * Base for match components with overridable Init hooks; the generic subclass keeps one static
 * instance per type, set in Awake and cleared in OnDestroy.
 */
using System;
using Evdebex.MatchRound;

namespace Champion.Game {
	public abstract class GameManagerComponent : UnityEngine.MonoBehaviour
	{

		public virtual void Init()
		{

		}

		//재시작사용
		public virtual void Init(Intent it)
		{

		}
	}


	/// <summary>
	///     매치에 관여되는 싱글톤 컴포넌트
	/// </summary>
	/// <typeparam name="T">Type of MatchRound component.</typeparam>
    public abstract class GameManagerComponent<T> : GameManagerComponent where T : GameManagerComponent
    {
        public static T instance { get; private set; }

        public static bool available { get { return instance != null; } }

        void Awake()
		{
			// Yields null if the object isn't a T.
			instance = this as T;
		}

		void OnDestroy()
		{
			instance = null;
		}
	}
}
