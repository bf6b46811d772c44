namespace Champion.SceneManagement
{
	public interface IGameSceneHandler
	{
		void Change(GameSceneData scene);
	}

	public delegate void SceneChangeEvent(GameSceneData scene);

	public enum CameraSelectType
	{
		/// <summary>
		/// Auto is 0, the selection an unset value gives.
		/// </summary>
		Auto = 0,
		Manual,

		/// <summary>
		/// 인게임 전용 카메라 컨텐츠
		/// </summary>
		InGame,
	}
}
