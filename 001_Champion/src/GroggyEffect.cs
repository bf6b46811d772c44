/*
 * Keeps this object at a fixed offset from a named transform on a character, following it in each
 * LateUpdate once UpdateTarget has found it.
 */
using UnityEngine;

public class GroggyEffect : MonoBehaviour
{
	protected Transform _target;
	public string _targetName;
	public Vector3 _offset;
	protected Transform _TM;

	public Transform target
	{
		get { return _target; }
	}
	public Vector3 offset
	{
		get { return _offset; }
	}

	void Awake()
	{
		_TM = transform;
	}

	void LateUpdate()
	{
		if( target == null )
			return ;
		_TM.position = target.position + offset;
	}

	public void UpdateTarget( Character boxer )
	{
		_target = boxer.FindTransform(_targetName);
	}
}
