/*
 * Keeps the global shader color _RimColor equal to the Light color of the most recently enabled
 * controller, or white when there is none. Enabled controllers are pushed on a stack and also kept
 * in a set. When the current controller is disabled, the stack is popped until it reaches an entry
 * still in the set. Enable and disable outside play mode are ignored.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(Light))]
public class RimColorController : MonoBehaviour {

	public static RimColorController Current{get;private set;}

	static private HashSet<RimColorController> usingSet = new HashSet<RimColorController> ();
	static private Stack<RimColorController> usingStack = new Stack<RimColorController> ();
	private Light _Target;

	private Light Target {
		get {
			if (_Target == null) {
				_Target = this.GetComponent<Light> ();
			}
			return _Target;
		}
	}

	public Color RimColor {
		get {
			return Target != null ? Target.color : Color.white;
		}
		set {
			if (Target != null) {
				Target.color = value;
			}
			UpdateColor (value);
		}
	}

	public static void Init(){
		if (Current)
			return;
		UpdateColor (Color.white);
	}

	void OnEnable()
	{
		if (!Application.isPlaying)
			return;
		usingStack.Push(this);
		usingSet.Add (this);
		UpdateColor (RimColor);
		Current = this;
	}

	void OnDisable()
	{
		if (!Application.isPlaying)
			return;
		RimColorController nextController = null;
		// Only disabling the current controller changes the stack. Disabling any other controller
		// just removes it from the set, and its stale stack entry is skipped later.
		if (Current == this) {
			usingStack.Pop ();
			while (usingStack.Count > 0) {
				var controller = usingStack.Pop ();
				if (usingSet.Contains (controller)) {
					nextController = controller;
					usingStack.Push (controller);
					break;
				}
			}
		}
		usingSet.Remove (this);
		Current = nextController;

		if (Current != null) {
			UpdateColor(Current.RimColor);
		} else {
			Init ();
		}
	}

	static void UpdateColor(Color c)
	{
		Shader.SetGlobalColor("_RimColor", c);
	}

}
