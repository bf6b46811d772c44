using Evdebex.UserData;

namespace Champion.SceneManagement {
	/// <summary>
	/// 타겟으로 할 태그 지정
	/// </summary>
	public enum TargetTag {
		/// <summary>
		/// Invalid at 0 means no target tag has been chosen.
		/// </summary>
		Invalid = 0,

		MainCamera,
		Player,
		Enemy,
		NPC,

		Respawn,
		Ring,
	}
}
