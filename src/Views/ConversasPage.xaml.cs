/*
 * Sets up the page's XAML layout, blanks the back-button title and stops list rows from staying
 * highlighted.
 */
using Xamarin.Forms;

namespace Dortanex.Views
{
	public partial class ConversasPage : ContentPage
	{
		public ConversasPage()
		{
			InitializeComponent();

            NavigationPage.SetBackButtonTitle(this, "");


			// Clearing the selection lets the same row be tapped again to raise ItemSelected once
			// more.
			conversasList.ItemSelected += (sender, e) =>
			{
				((ListView)sender).SelectedItem = null;
			};
		}
	}
}
