/*
 * Code-behind for a Xamarin.Forms page; the constructor only loads the layout from its
 * build-time-compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Dortanex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DocumentosEnvioPage : ContentPage
    {
        public DocumentosEnvioPage ()
        {
            InitializeComponent (); 
        }
    }
}
