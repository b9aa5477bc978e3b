/*
 * Code-behind that runs the bound view model's validation command when token entry is completed.
 */
using Xamarin.Forms;

namespace Dortanex.Views
{
	public partial class ConfirmacaoPage : ContentPage
	{
        public ConfirmacaoPage()
		{
			InitializeComponent();

            TokenEntry.Completed += (sender, e) =>
            {
                // BindingContext is read when the event fires, so a context assigned after
                // construction is used.
                var viewModel = BindingContext as ViewModels.ConfirmacaoViewModel;
                viewModel.ValidarCommand.Execute();
            };
		}
	}
}
