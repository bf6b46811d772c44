/*
 * Holds a pause flag whose setter turns character-control input off when pausing and back on when
 * unpausing, plus empty lifecycle hooks for subclasses to override.
 */
using UnityEngine;

public class GameTimeComponent : GameComponent
{
	protected bool _isPaused;

    public GameTimeComponent(GameManager parent)
    {
        _isPaused = false;
    }

    public virtual bool Paused
	{
		get { return _isPaused; }
		set
		{
			if (value)
            {
                InputManager.instance.IsCharControlInputActivation = false;
            }
			else
            {
                InputManager.instance.IsCharControlInputActivation = true;
            }

			_isPaused = value;
		}
	}

	public virtual void Init()
	{

	}

	public virtual void Reset()
	{

	}

	public virtual void UpdateRoundTime()
	{

	}

	public virtual void OnApplicationQuit()
	{

	}
}
