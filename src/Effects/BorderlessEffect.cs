/*
 * Routes elements to the platform effect registered as NESS.BorderlessEffect.
 */
namespace Dortanex.Effects
{
    using Xamarin.Forms;

    public class BorderlessEffect : RoutingEffect
    {
        public BorderlessEffect() : base("NESS.BorderlessEffect")
        {
        }
    }
}
