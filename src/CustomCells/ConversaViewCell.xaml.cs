using Xamarin.Forms;

namespace Dortanex.CustomCells
{
    public partial class ConversaViewCell : ViewCell
    {
        public ConversaViewCell()
        {
            // The channel supplies Descricao, UltimaMensagemTexto and Horario.
            InitializeComponent();
        }
    }
}
