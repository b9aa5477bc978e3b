/*
 * Chooses the cell for each contact row: every item, whatever it holds, gets the one
 * ContatoViewCell template this selector creates once.
 */
using Dortanex.CustomCells;
using Xamarin.Forms;

namespace Dortanex
{
    public class ContatoDataTemplateSelector : DataTemplateSelector
    {
        readonly DataTemplate contatoTemplate = new DataTemplate(typeof(ContatoViewCell));

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            return contatoTemplate;
        }
    }
}
