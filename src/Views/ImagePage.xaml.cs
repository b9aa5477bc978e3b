/*
 * Code-behind for a Xamarin.Forms page; InitializeComponent builds its XAML-declared content when
 * the page is constructed.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Dortanex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ImagePage : ContentPage
    {
        public ImagePage()
        {
            InitializeComponent();
        }
    }
}
