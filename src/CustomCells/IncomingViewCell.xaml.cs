using Xamarin.Forms;

namespace Dortanex.CustomCells
{
    public partial class IncomingViewCell : ViewCell
    {
        public IncomingViewCell()
        {
            // The item supplies RemetenteNome (left empty outside groups), HorarioFormatado and
            // Texto.
            InitializeComponent();
        }
    }
}
