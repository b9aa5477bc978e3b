/*
 * Routes elements to platform effect NESS.ReturnKeyEffect, carrying a settable ReturnText.
 */
namespace Dortanex.Effects
{
    using Xamarin.Forms;

    public class ReturnKeyEffect : RoutingEffect
    {
        public string ReturnText { get; set; }

        public ReturnKeyEffect() : base("NESS.ReturnKeyEffect")
        {
        }
    }
}
