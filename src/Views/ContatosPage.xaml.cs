/*
 * Code-behind for a contacts page that loads its XAML, sets the back-button caption and clears
 * list selection after every tap.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Dortanex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ContatosPage: ContentPage
    {
        public ContatosPage()
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "Voltar");

            // Clearing SelectedItem lets the same row be selected again, and raises ItemSelected
            // once more with a null item.
            ContatosList.ItemSelected += (sender, e) =>
            {
                ((ListView)sender).SelectedItem = null;
            };
        }
    }
}
