/// <summary>
/// The game's image button: an NGUI button whose sprite follows its state (normal, pressed,
/// disabled) and whose onClick runs when it is clicked while enabled.
/// </summary>
public class TCImageButton : UIButton
{
}
