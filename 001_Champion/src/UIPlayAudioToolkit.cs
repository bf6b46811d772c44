using UnityEngine;

/// <summary>
/// Plays the sound named audioName through the audio controller when its trigger happens: a click on
/// the object, the object being enabled, or (Custom) an "Execute" message from its owner.
/// </summary>
public class UIPlayAudioToolkit : MonoBehaviour
{
    public enum Trigger
    {
        OnClick,
        OnEnable,
        Custom,
    }

    public Trigger trigger = Trigger.OnClick;
    public string audioName;

    private void OnEnable()
    {
        if (trigger == Trigger.OnEnable) Execute();
    }

    private void OnClick()
    {
        if (trigger == Trigger.OnClick) Execute();
    }

    public void Execute()
    {
        if (!string.IsNullOrEmpty(audioName)) AudioController.Play(audioName);
    }
}
