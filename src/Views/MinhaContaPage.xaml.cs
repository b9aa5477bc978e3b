/*
 * Sets up a page whose entries pass focus forward each time the user completes one.
 */
using Xamarin.Forms;

namespace Dortanex.Views
{
    public partial class MinhaContaPage : ContentPage
    {
        public MinhaContaPage()
        {
            // Must run first, because it creates the entries the handlers below use.
            InitializeComponent();

            NavigationPage.SetBackButtonTitle(this, "Voltar");

            NomeEntry.Completed += (sender, e) =>
            {
                TituloEntry.Focus();
            };

            TituloEntry.Completed += (sender, e) =>
            {
                LocalTrabalhoEntry.Focus();
            };
        }
    }
}
