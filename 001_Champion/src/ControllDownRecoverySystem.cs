/*
 * Runs the player's timed down-recovery, where recovery points rise from screen taps, or at a
 * fixed rate in auto mode, and decay once input stops, and recovery completes when they reach the
 * amount required. Init must run first to reset points and work out the required total and
 * animation name. Start then frames the camera on a head node, moves the enemy back, turns on blur
 * and starts a sequencer animation. Each DownRecoveryPerformed call updates points, blur and the
 * rolled-up display value. ResetSequencer and CameraReset undo the camera, blur and enemy changes,
 * and only while isSequenceStart is set.
 */
using System.Collections;
using Champion;
using Champion.NewReplay;
using Champion.UI;
using Evdebex.Security;
using UnityEngine;

public sealed class ControllDownRecoverySystem : DownRecoverySystem
{
	/// <summary>
	/// Seconds without input before points start to decay; the constructor replaces this default
	/// when Constants exists.
	/// </summary>
	private float deductionRecoveryPointTime = 0.5f;

	private Transform cameraTarget;

	private Vector3 lookAtTargetPos;

	private Vector3 cameraOffset;

	private float cameraNear;

	/// <summary>
	/// Its sign flips at the end of every blur cycle, and CameraReset restores the configured
	/// value.
	/// </summary>
	private float blurSize;

	private float blurTime;

	private float _necessaryRecoveryPoint;

	private float _currentRecoveryPoint;

	private float _deductionElapsedTime;

	/// <summary>
	/// Smoothed copy of _currentRecoveryPoint that drives the sequencer, the UI percent and the
	/// blur strength.
	/// </summary>
	private float recoveryPointRollup;

	private float rollUpTime;

	private bool isSequenceStart;

	private bool isApplyImmediatelyDownEffect;

	private string recoveryAnimName;

	private float oneTabElapsedTime;

	private float oneTabInterval;

	private ev_int _currentImmediatelyCount;

	private ev_float autoRecoveryHandler;

	public override int currentImmediatelyCount
	{
		get
		{
			return _currentImmediatelyCount;
		}
	}

	public ControllDownRecoverySystem(Character c)
		: base(c)
	{
		if (MonoSingleton<Constants>.instance != null)
		{
			deductionRecoveryPointTime = MonoSingleton<Constants>.instance.deductionRecoveryPointTime;
			blurSize = MonoSingleton<Constants>.instance.playerRecoveryBlurSize;
		}
	}

	protected override void DownRecoveryPerformed()
	{
		base.DownRecoveryPerformed();
		// Points only change while recovery is active, outside replays and while downCount is
		// below 10; otherwise only the camera framing set by ApplyImmediatelyDownEffect is held.
		if (_isDownRecovery && !MonoSingleton<GameManager>.instance.isReplayMatch && MonoSingleton<GameManager>.instance.downCount < 10f)
		{
			float fixedDeltaTime = Time.fixedDeltaTime;
			if (GameManager.autoMode)
			{
				// Auto mode adds deltaTime times the rate from Init, and pushes the decay deadline
				// back so points never decay.
				_currentRecoveryPoint = _currentRecoveryPoint + Time.deltaTime * autoRecoveryHandler;
				_deductionElapsedTime = Time.time + deductionRecoveryPointTime;
			}
			else if (MonoSingleton<GameManager>.instance.recoveryTouchCount > 0 && _isCountDownStart)
			{
				int touchCount = MonoSingleton<GameManager>.instance.recoveryTouchCount;
				// Touches gathered since the last call are scored together, and clearing the count
				// afterwards stops them being scored again.
				_currentRecoveryPoint += GameLogicFunc.CalcDownRecoveryOneTabPoint(oneTabElapsedTime, touchCount);
				oneTabElapsedTime = Time.time + oneTabInterval;
				_deductionElapsedTime = Time.time + deductionRecoveryPointTime;
				MonoSingleton<GameManager>.instance.recoveryTouchCount = 0;
			}
			else if (_currentRecoveryPoint > 0f && Time.time >= _deductionElapsedTime)
			{
				// Decay only starts once the deadline set by the latest input has passed, and only
				// while some points remain.
				GameLogicFunc.CalcCurrentRecoveryPoint(ref _currentRecoveryPoint, deductionRecoveryPointTime, _necessaryRecoveryPoint);
			}
			DownBlurUpdate(fixedDeltaTime);
			RecoveryPointRollup(fixedDeltaTime);
			// Recovery needs enough points and HP above zero; a character at zero HP stays down
			// even with full points.
			if (_currentRecoveryPoint >= _necessaryRecoveryPoint && target.curHP > 0f)
			{
				ResetSequencer();
				RecoveryCompleted();
				isApplyImmediatelyDownEffect = false;
			}
		}
		else if (isApplyImmediatelyDownEffect)
		{
			DownBlurUpdate(Time.deltaTime);
			if (cameraTarget != null)
			{
				Camera.main.transform.LookAt(lookAtTargetPos);
				Camera.main.transform.position = cameraTarget.position + cameraOffset;
			}
		}
	}

	private void DownBlurUpdate(float deltaTime)
	{
		blurTime += deltaTime / MonoSingleton<Constants>.instance.playerRecoveryBlurTime;
		UnityStandardAssets.ImageEffects.Blur blurEffect = MonoSingleton<GameManager>.instance.blurEffect;
		if (blurEffect != null)
		{
			// Blur weakens as points roll up; with 100 points needed and 25 rolled up, the factor
			// is 0.75.
			blurEffect.blurSpread = (1f - recoveryPointRollup / _necessaryRecoveryPoint) * blurSize * MonoSingleton<Constants>.instance.playerRecoveryBlurCurve.Evaluate(blurTime);
		}
		// blurTime goes from 0 to 1 over playerRecoveryBlurTime seconds, and the flipped sign
		// makes the next cycle run the curve the other way.
		if (blurTime >= 1f)
		{
			blurSize = (0f - blurSize);
			blurTime = 0f;
		}
	}

	public override void KOEventHandler()
	{
		base.KOEventHandler();
		if (isSequenceStart)
		{
			// The sequencer is moved back to its start before ResetSequencer stops it.
			MonoSingleton<SequenceManager>.instance.SetPlaybackTime(0.001f);
			ResetSequencer();
			MonoSingleton<NewReplayManager>.instance.Record(new NewReplayEventOnPlayerDownRecoveryFinish(GameTime.totalTime, GameManager.IsPlayer(target)));
		}
		UIManager.instance.Notify("OnPlayerDownRecoveryFinish");
	}

	private void ResetSequencer()
	{
		// The flag makes cleanup run once, so the enemy is moved forward only once.
		if (isSequenceStart)
		{
			MonoSingleton<SequenceManager>.instance.Stop();
			target.StartCoroutine(CameraReset());
			SoundManager.OnPlayerRecoveryEnd();
			isSequenceStart = false;
		}
	}

	private IEnumerator CameraReset()
	{
		// Waits one frame after the sequencer stops, then restores the blur, near plane and
		// camera, and moves the enemy forward by the 10 units it was moved back.
		yield return null;
		blurTime = 0f;
		blurSize = MonoSingleton<Constants>.instance.playerRecoveryBlurSize;
		GameManager.ActivateBlurEffect(false);
		Camera.main.nearClipPlane = cameraNear;
		MonoSingleton<GameCamera>.instance.Reset();
		GameManager.enemy.transform.position += GameManager.enemy.transform.forward * 10f;
	}

	private void RecoveryPointRollup(float deltaTime)
	{
		if (!isSequenceStart || GameManager.paused)
		{
			return;
		}
		// rollUpTime wraps to zero after one second, so the lerp factor rises within each second
		// and the rolled-up value catches up with the real points.
		rollUpTime += deltaTime;
		if (rollUpTime >= 1f)
		{
			rollUpTime = 0f;
		}
		recoveryPointRollup = Mathf.Lerp(recoveryPointRollup, _currentRecoveryPoint, rollUpTime);
		// This ratio is clamped to 0..1, so the sequencer time and the UI percent never pass full;
		// a ratio of 0.456 is sent as 46.
		float rollupRatio = Mathf.Clamp01(recoveryPointRollup / _necessaryRecoveryPoint);
		if (_isCountDownStart)
		{
			MonoSingleton<SequenceManager>.instance.SetPlaybackTime(rollupRatio);
			// The replay event gets the real, unclamped point ratio, not the smoothed one.
			MonoSingleton<NewReplayManager>.instance.Record(new NewReplayEventOnDownRecoveryPointChange(GameTime.totalTime, GameManager.IsPlayer(target), _currentRecoveryPoint / _necessaryRecoveryPoint));
		}
		if (cameraTarget != null)
		{
			Camera.main.transform.LookAt(lookAtTargetPos);
			Camera.main.transform.position = cameraTarget.position + cameraOffset;
		}
		int percent = Mathf.RoundToInt(rollupRatio * 100f);
		UIManager.instance.Notify("OnDownRecoveryPointChange", percent);
	}

	public override void Init(string lastDownAniName, SideType attackSide, AttackType attackType)
	{
		base.Init(lastDownAniName, attackSide, attackType);
		autoRecoveryHandler = Constants.DownRecovery.RecoveryTimeScale * Constants.DownRecovery.AutoRecoveryPointPerSec;
		oneTabInterval = Constants.DownRecovery.OneTabInterval;
		_currentRecoveryPoint = 0f;
		recoveryPointRollup = 0f;
		cameraTarget = null;
		rollUpTime = 0f;
		// Decay cannot start until half a second after Init.
		_deductionElapsedTime = Time.time + 0.5f;
		oneTabElapsedTime = 0f;
		// Start and DownRecoveryPerformed divide by this value.
		_necessaryRecoveryPoint = GameLogicFunc.CalcNecessaryRecoveryPoint(target);
		recoveryAnimName = GetRecoveryAnimName();
		_motionQueue.Clear();
	}

	private void ApplyTargetNodeInfo()
	{
		// The old near plane is saved so CameraReset can restore it.
		cameraNear = Camera.main.nearClipPlane;
		cameraOffset = MonoSingleton<Constants>.instance.playerRecoveryCameraOffset;
		Camera.main.nearClipPlane = MonoSingleton<Constants>.instance.playerRecoveryCameraNear;
		Transform[] componentsInChildren = target.GetComponentsInChildren<Transform>();
		string targetNodeName = MonoSingleton<Constants>.instance.playerRecoveryTargetNodeName;
		if (string.IsNullOrEmpty(targetNodeName))
		{
			targetNodeName = "Bip001 HeadNub";
		}
		// Takes the first child whose name matches exactly; with no match cameraTarget stays null
		// and the camera is not moved.
		foreach (Transform transform in componentsInChildren)
		{
			if (transform.name.Equals(targetNodeName))
			{
				cameraTarget = transform;
				break;
			}
		}
		foreach (Transform enemyTransform in GameManager.enemy.GetComponentsInChildren<Transform>())
		{
			if (enemyTransform.name.Equals("Bip001 Head"))
			{
				// The enemy head position is read before the enemy is moved back, so the camera
				// aims at where the head was.
				lookAtTargetPos = enemyTransform.position;
				break;
			}
		}
		if (isSequenceStart)
		{
			GameManager.ActivateBlurEffect(true);
		}
		// CameraReset moves the enemy forward again by the same distance.
		GameManager.enemy.transform.position += GameManager.enemy.transform.forward * -10f;
		_isDownRecovery = true;
	}

	public override void Reset()
	{
		base.Reset();
		isSequenceStart = false;
		isApplyImmediatelyDownEffect = false;
		_currentImmediatelyCount = 0;
	}

	public override void ApplyImmediatelyDownEffect()
	{
		base.ApplyImmediatelyDownEffect();
		cameraNear = Camera.main.nearClipPlane;
		cameraOffset = MonoSingleton<Constants>.instance.playerRecoveryCameraOffset;
		Camera.main.nearClipPlane = MonoSingleton<Constants>.instance.playerRecoveryCameraNear;
		string targetNodeName = MonoSingleton<Constants>.instance.playerRecoveryTargetNodeName;
		if (string.IsNullOrEmpty(targetNodeName))
		{
			targetNodeName = "Bip001 HeadNub";
		}
		// Unlike ApplyTargetNodeInfo, a missing node leaves any earlier cameraTarget in place.
		Transform transform = target.FindTransform(targetNodeName);
		if (transform != null)
		{
			cameraTarget = transform;
		}
		Transform enemyHead = GameManager.enemy.FindTransform("Bip001 Head");
		if (enemyHead != null)
		{
			lookAtTargetPos = enemyHead.position;
		}
		GameManager.ActivateBlurEffect(true);
		MonoSingleton<SequenceManager>.instance.OnPlayerDownRecovery(recoveryAnimName);
		GameManager.enemy.transform.position += GameManager.enemy.transform.forward * -10f;
		// Start sees this flag and does not set up the camera or start the sequencer a second
		// time.
		isApplyImmediatelyDownEffect = true;
	}

	public override void Start()
	{
		// The KO check runs before base.Start, and with a KO none of the recovery setup below
		// runs.
		bool isKo = CheckKo();
		base.Start();
		if (!isKo)
		{
			if (target.curHP > 0f)
			{
				if (MonoSingleton<SequenceManager>.instance != null)
				{
					isSequenceStart = true;
					if (isApplyImmediatelyDownEffect)
					{
						_isDownRecovery = true;
					}
					else
					{
						ApplyTargetNodeInfo();
						MonoSingleton<SequenceManager>.instance.OnPlayerDownRecovery(recoveryAnimName);
					}
					// Starting above zero puts the decay branch in play as soon as the first
					// deadline passes.
					_currentRecoveryPoint = 0.01f;
					_deductionElapsedTime = Time.time + deductionRecoveryPointTime;
					// One rollup call right away sends the first sequencer time and UI percent.
					RecoveryPointRollup(Time.fixedDeltaTime);
				}
				SoundManager.OnPlayerRecoveryBegin();
			}
			else
			{
				MonoSingleton<GameCamera>.instance.Reset();
			}
			if (_motionQueue.Count > 0)
			{
				string motionName = _motionQueue.Dequeue();
				target.RecoveryDown(motionName);
			}
			UIManager.instance.Notify("OnPlayerDownRecoveryStart");
		}
	}

	public override void RecoveryCompleted(bool vipExecute = false)
	{
		// Finish is only reported for a recovery that began, and ApplyTargetNodeInfo or Start sets
		// _isDownRecovery.
		if (_isDownRecovery)
		{
			UIManager.instance.Notify("OnPlayerDownRecoveryFinish");
			MonoSingleton<NewReplayManager>.instance.Record(new NewReplayEventOnPlayerDownRecoveryFinish(GameTime.totalTime, GameManager.IsPlayer(target)));
		}
		base.RecoveryCompleted(vipExecute);
	}

	public override void ApplyForceDownRecovery(bool isFullRecovery)
	{
		base.ApplyForceDownRecovery(isFullRecovery);
		_immediatelyRecovery = true;
		// Full recovery sets HP to maxHP, otherwise to a share worked out from the HP saved at the
		// down, and the rolled-up value gets the same number.
		float partialHp = GameLogicFunc.CalcImmediatelyDownRecoveryHp(_downHP, target.maxHP);
		target.curHP = (isFullRecovery ? target.maxHP : partialHp);
		_rollUpValue = (isFullRecovery ? target.maxHP : partialHp);
		ResetSequencer();
		RecoveryCompleted();
		isApplyImmediatelyDownEffect = false;
		// currentImmediatelyCount reports this count, and Reset sets it back to zero.
		_currentImmediatelyCount++;
	}
}
