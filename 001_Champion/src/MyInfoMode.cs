using UnityEngine;
using Champion;

public class MyInfoMode : GameMode
{
	#region Variables

	protected float playerHorizontalY;

	protected Vector3 playerPositionInit;
	protected Quaternion playerRotationInit;

	#endregion Variables

	public MyInfoMode() : base(GameType.MyInfo)
	{
		playerPositionInit = Vector3.zero;
		playerRotationInit = Quaternion.identity;
	}

	public override bool pausable { get { return true; } }

	/// <summary>
	/// Saves the player's current transform first, because switching state can reset the position
	/// to zero. After that it poses the player and the top camera at fixed coordinates for this
	/// screen.
	/// </summary>
	public override void Initialization()
	{
		// 내정보, 상점 모드에서 캐릭터 위치 세팅을 Wait -> Menu로 적용하는데 Character.SetState(State.None) 호출시 기본값 0,0,0으로 바뀌어 저장되고 있었다.
		// Dash, Move 시퀀스를 체크한 후 position과 rotation을 replace해주는 방식을 고려해 봤지만, 구조를 바꾸기보다 우선 여기서 저장해두도록 한다.
		playerPositionInit = GameManager.player.transform.localPosition;
		playerRotationInit = GameManager.player.transform.localRotation;

		// 캐릭터 위치 및 에니메이션 초기화
		playerHorizontalY = 314.7584f;
		GameManager.player.transform.localPosition = new Vector3(6.90073f, -0.03271484f, 4.362752f);
		GameManager.player.transform.localRotation = Quaternion.Euler(new Vector3(0f, playerHorizontalY, 0f));
		GameManager.player.Idle("Idle_Start");

		// Camera following is turned off so the fixed Camera_Top placement is not overwritten.
		GameManager.instance.gameCamera.isFollowing = false;
		GameObject cameraTop = GameObject.Find("Camera_Top");
		if (cameraTop != null)
		{
			cameraTop.transform.localPosition = new Vector3(-13.22909f, -50.45f, 22.54944f);
			cameraTop.transform.localRotation = Quaternion.Euler(new Vector3(7.999981f, 150.9454f, 2.15541f));
		}
	}

	public override void PreProcessor()
	{
		Initialization();
	}
}
