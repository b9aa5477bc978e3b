/*
 * Contract with a single method for hiding the on-screen keyboard.
 */
namespace Dortanex.Helpers
{
    public interface IKeyboardHelper
    {
        void HideKeyboard();
    }
}
