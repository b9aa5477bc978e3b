/*
 * Code-behind for a Xamarin.Forms cell whose layout comes from its paired XAML; the constructor
 * only loads that markup.
 */
using Xamarin.Forms;

namespace Dortanex.CustomCells
{
    public partial class OutgoingViewCell : ViewCell
    {
        public OutgoingViewCell()
        {
            InitializeComponent();
        }
    }
}
