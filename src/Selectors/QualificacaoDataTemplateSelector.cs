/*
 * Gives every row the one QualificacaoViewCell template, created once per selector, without
 * looking at the item it is asked about.
 */
using Dortanex.CustomCells;
using Xamarin.Forms;

namespace Dortanex
{
    public class QualificacaoDataTemplateSelector : DataTemplateSelector
    {
        readonly DataTemplate qualificacaoTemplate = new DataTemplate(typeof(QualificacaoViewCell));

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            return qualificacaoTemplate;
        }
    }
}
