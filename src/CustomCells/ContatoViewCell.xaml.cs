using Xamarin.Forms;

namespace Dortanex.CustomCells
{
    public partial class ContatoViewCell : ViewCell
    {
        public ContatoViewCell()
        {
            // The contact supplies Nome and Informacao (the specialty).
            InitializeComponent();
        }
    }
}
