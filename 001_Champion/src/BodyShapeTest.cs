/*
 * Previews animated models under a root object: clips whose names contain the shape prefix act as
 * shape poses on their own layer, and the other clips act as looping body animations. Awake splits
 * the clip names into the two lists and configures every AnimationState. Start then selects the
 * first shape and plays the first animation, so selection or playback by index depends on Awake
 * having filled those arrays. Each frame, one finger rotates the root, a two-finger pinch moves
 * the main camera, and Escape quits.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class BodyShapeTest : MonoBehaviour {
	public static readonly string ShapeAnimPrefix = "Shape_";
	protected static readonly int ShapeLayer = 2;
	public GameObject root;
	public AnimationClip[] animations;
	public TextMesh fpsText;
	protected Animation[] targetAnimations;
	public bool isPause { get; protected set; }
	protected int selectedShape;
	protected int selectedAnim;
	protected string curShape;
	protected string curAnim;
	protected Dictionary<string, float> weights = new Dictionary<string, float>();
	/// <summary>
	/// Reads 0 for a shape that was never assigned. The setter pushes a value to every target
	/// animation only when an earlier value was stored and differs, so the first assignment for a
	/// shape only records it.
	/// </summary>
	protected float weight {
		get { float w = 0.0f; weights.TryGetValue(curShape, out w); return w; }
		set {
			float w = 0.0f;
			if (weights.TryGetValue(curShape, out w) && w != value) {
				foreach (var anim in this.targetAnimations) {
					anim[this.curShape].weight = value;
				}
			}
			weights[curShape] = value;
		}
	}
	public string[] shapeNames { get; protected set; }
	public string[] animNames { get; protected set; }

	void Start() {
		Select(0);
		Play(0);
	}

	void Awake() {
		this.shapeNames = this.animations.Where(p => p.name.Contains(ShapeAnimPrefix)).Select(p => p.name).ToArray();
		this.animNames = this.animations.Where(p => !p.name.Contains(ShapeAnimPrefix)).Select(p => p.name).ToArray();
		this.targetAnimations = root.GetComponentsInChildren<Animation>();
		foreach (var anim in this.targetAnimations) {
			foreach (AnimationState animState in anim) {
				if (animState.name.Contains(ShapeAnimPrefix)) {
					// Shape states go on a layer above the body clips, which stay on the default
					// layer 0.
					animState.layer = ShapeLayer;
				} else {
					animState.wrapMode = WrapMode.Loop;
				}
			}
		}
	}

	void Update() {
		this.UpdateInputs();
	}

	void UpdateInputs() {
		if (Input.GetKeyDown(KeyCode.Escape)) {
			Application.Quit();
		}

		this.UpdateInputRotate();
		this.UpdateInputZoom();
	}
	
	void UpdateInputRotate() {
		if (this.root == null) {
			return;
		}
		if (Input.touchCount != 1) {
			return;
		}
		Touch touch = Input.GetTouch(0);
		if (touch.phase != TouchPhase.Moved) {
			return;
		}
		// A horizontal drag in pixels becomes degrees of yaw, so a 12-pixel swipe turns the root
		// 12 degrees.
		var angleDelta = touch.deltaPosition.x;
		root.transform.Rotate(0, angleDelta, 0);
	}

	protected bool zooming;
	protected float? prevZoomDist;

	void UpdateInputZoom() {
		if (!this.zooming) {
			if (Input.touchCount != 2) {
				return;
			}
			this.zooming = true;
			var touch0 = Input.GetTouch(0);
			var touch1 = Input.GetTouch(1);
			// The first frame with two touches only records the baseline distance, so movement
			// starts on the next frame.
			prevZoomDist = (touch1.position - touch0.position).SqrMagnitude();
			return;
		}
		if (Input.touchCount != 2) {
			this.zooming = false;
			prevZoomDist = null;
			return;
		}
		var _touch0 = Input.GetTouch(0);
		var _touch1 = Input.GetTouch(1);
		var zoomDist = (_touch1.position - _touch0.position).SqrMagnitude();
		var zoomSpd = 0.0001f;
		var cameraTrans = Camera.main.transform;
		// The distances are squared, so the response grows with spread. Going from 100 to 200
		// pixels apart gives 40000 - 10000 = 30000, and 30000 × 0.0001 moves the camera 3 units
		// along z.
		cameraTrans.position += new Vector3(0, 0, (zoomDist - prevZoomDist.Value) * zoomSpd);
		prevZoomDist = zoomDist;
	}

	public void Select(int index) {
		if (index < 0 || index >= this.shapeNames.Length) {
			return;
		}
		Select(this.shapeNames[index]);
	}

	public void Play(int index) {
		if (index < 0 || index >= this.animNames.Length) {
			return;
		}
		Play(this.animNames[index]);
	}

	public void Select(string shapeName) {
		this.curShape = shapeName;
		foreach (var anim in this.targetAnimations) {
			// Sampling at normalized time 1 poses each model at the shape clip's last frame
			// without running the clip.
			anim[shapeName].normalizedTime = 1.0f;
			anim[shapeName].enabled = true;
			anim.Sample();
		}
	}

	public void Play(string animName) {
		foreach (var anim in this.targetAnimations) {
			anim.Play(animName);
		}
	}

	public void Pause() {
		this.isPause = true;
		// Anything driven by scaled time also stops. Resume always restores 1, not an earlier
		// scale.
		Time.timeScale = 0;
	}

	public void Resume() {
		this.isPause = false;
		Time.timeScale = 1;
	}
}
