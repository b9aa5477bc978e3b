/*
 * Builds a Xamarin.Forms page whose list drops every selection as soon as it happens, so its rows
 * never stay highlighted.
 */
using Xamarin.Forms;

namespace Dortanex.Views
{
    public partial class QualificacoesAcademicasPage : ContentPage
    {
        public QualificacoesAcademicasPage()
        {
            // Must run first, because it creates QualificacoesList from the XAML.
            InitializeComponent();

            NavigationPage.SetBackButtonTitle(this, "Voltar");
            // Setting SelectedItem to null raises ItemSelected again with a null item, which only
            // repeats the clearing.
            QualificacoesList.ItemSelected += (sender, e) =>
            {
                ((ListView)sender).SelectedItem = null;
            };
        }
    }
}
