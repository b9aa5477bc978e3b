/*
 * Declares a Button subclass that adds no members or behavior.
 */
using Xamarin.Forms;

namespace Dortanex.CustomControls

{
    public class HollowButton : Button
    {
        public HollowButton()
        {
        }
    }
}
