/*
 * Routes elements to the platform effect registered as NESS.BorderlessButtonEffect.
 */
namespace Dortanex.Effects
{
    using Xamarin.Forms;

    public class BorderlessButton : RoutingEffect
    {
        public BorderlessButton() : base("NESS.BorderlessButtonEffect")
        {
        }
    }
}
