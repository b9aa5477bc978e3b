/*
 * Login page whose CelularEntry, on completion, runs the view model's EntrarCommand, submitting
 * from the keyboard.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Dortanex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : ContentPage
    {
        public LoginPage()
        {
            InitializeComponent();

			NavigationPage.SetBackButtonTitle(this, "Voltar");

			// BindingContext must already be a LoginViewModel when this fires.
			CelularEntry.Completed += (sender, e) => {
                (BindingContext as ViewModels.LoginViewModel).EntrarCommand.Execute();
			};
        }
    }
}
