using Dortanex.CustomCells;
using Dortanex.Helpers;
using Dortanex.Models;
using Xamarin.Forms;

namespace Dortanex
{
    public class ChatDataTemplateSelector : DataTemplateSelector
    {
        readonly DataTemplate incomingTemplate = new DataTemplate(typeof(IncomingViewCell));
        readonly DataTemplate outgoingTemplate = new DataTemplate(typeof(OutgoingViewCell));

        /// <summary>
        /// Messages from the server or from Realm come without HorarioFormatado; it is filled from
        /// Horario before the cell binds it.
        /// </summary>
        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            var mensagem = (Mensagem)item;
            if (string.IsNullOrEmpty(mensagem.HorarioFormatado))
                mensagem.HorarioFormatado = DateTimeHelper.FormataHorario(mensagem.Horario);

            return mensagem.IsIncoming ? incomingTemplate : outgoingTemplate;
        }
    }
}
