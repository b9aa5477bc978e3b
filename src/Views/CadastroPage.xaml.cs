/*
 * Wires the page's entry fields so that finishing one moves keyboard focus to the next.
 */
using Xamarin.Forms;

namespace Dortanex.Views
{
    public partial class CadastroPage : ContentPage
    {
        public CadastroPage()
        {
            InitializeComponent();

            // This must run after InitializeComponent, which creates the named entries these
            // handlers use.
            NomeEntry.Completed += (_, __) => CelularEntry.Focus();

            CelularEntry.Completed += (_, __) => EmailEntry.Focus();
        }
    }
}
