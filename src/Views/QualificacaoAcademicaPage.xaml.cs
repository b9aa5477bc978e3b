/*
 * Page that moves keyboard focus on to LocalEntry once QualificacaoEntry is completed.
 */
using Xamarin.Forms;

namespace Dortanex.Views
{
    public partial class QualificacaoAcademicaPage : ContentPage
    {
        public QualificacaoAcademicaPage()
        {
            // Runs first because it creates the named entries that the handler below uses.
            InitializeComponent();

            this.QualificacaoEntry.Completed += (sender, e) =>
             {
                     this.LocalEntry.Focus();
             };
        }
    }
}
