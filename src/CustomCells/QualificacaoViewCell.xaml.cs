/*
 * A Xamarin.Forms cell with no code of its own; InitializeComponent builds its contents from the
 * paired XAML.
 */
using Xamarin.Forms;

namespace Dortanex.CustomCells
{
    public partial class QualificacaoViewCell : ViewCell
    {
        public QualificacaoViewCell()
        {
            InitializeComponent();
        }
    }
}
