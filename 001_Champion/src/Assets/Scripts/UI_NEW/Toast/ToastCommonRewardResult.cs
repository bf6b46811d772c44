/*
 * Declares an empty internal class with no members or behaviour.
 */
namespace Assets.Scripts.UI_NEW.Toast
{
    class ToastCommonRewardResult
    {
    }
}
