using System;
using Dortanex.CustomCells;
using Dortanex.Helpers;
using Dortanex.Models;
using Xamarin.Forms;

namespace Dortanex
{
    public class ConversasDataTemplateSelector : DataTemplateSelector
    {
        readonly DataTemplate conversaTemplate = new DataTemplate(typeof(ConversaViewCell));

        /// <summary>
        /// Horario is only shown, so it is formatted from the last message's time each time the row
        /// is built, and follows a time that a notification moved.
        /// </summary>
        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            var canal = (Canal)item;
            canal.Horario = DateTimeHelper.FormataHorario(canal.UltimaMensagemHorario ?? default(DateTimeOffset));
            return conversaTemplate;
        }
    }
}
