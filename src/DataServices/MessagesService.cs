using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Dortanex.Helpers;
using Dortanex.Models;
using Xamarin.Forms;

namespace Dortanex.DataServices
{
    /// <summary>
    /// Delivers the messages that others send to the open conversation. The realtime database is
    /// not at hand, so the server is asked for the conversation's newer messages every few seconds.
    /// </summary>
    public class MessagesService : IMessagesService
    {
        static readonly TimeSpan Intervalo = TimeSpan.FromSeconds(3);

        string remetente;
        string canal;
        DateTimeOffset depoisDe;
        bool ouvindo;
        bool buscando;
        readonly HashSet<string> entregues = new HashSet<string>();

        public string Remetente { set => remetente = value; }

        public ObservableCollection<Mensagem> Mensagens { get; set; } = new ObservableCollection<Mensagem>();

        public event EventHandler SentMessageReceived;

        public Task Init() => Task.CompletedTask;

        /// <summary>
        /// Replaces the conversation listened to; afterDateTime is a round-trip ("O") time.
        /// </summary>
        public void StartListening(string channel, string afterDateTime)
        {
            canal = channel;
            depoisDe = DateTimeOffset.Parse(afterDateTime, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);

            if (ouvindo)
                return;

            ouvindo = true;
            Device.StartTimer(Intervalo, () =>
            {
                BuscarMensagens();
                return true;
            });
        }

        public void InvokeSentMessageReceived()
        {
            SentMessageReceived?.Invoke(this, EventArgs.Empty);
        }

        async void BuscarMensagens()
        {
            var canalAtual = Singletons.Canais?.FirstOrDefault(c => c.FirebaseKey == canal);
            if (buscando || canalAtual == null)
                return;

            buscando = true;
            var msgs = await MensagensService.ObterMensagens(canalAtual, depoisDe);
            buscando = false;

            // The listener may have moved to another conversation while the server answered.
            if (canalAtual.FirebaseKey != canal)
                return;

            foreach (var msg in msgs.OrderBy(m => m.Horario))
            {
                if (msg.Horario > depoisDe)
                    depoisDe = msg.Horario;

                if (string.Equals(msg.RemetenteUID, remetente, StringComparison.OrdinalIgnoreCase) || !entregues.Add(msg.MensagemUID))
                    continue;

                Device.BeginInvokeOnMainThread(() =>
                {
                    Mensagens.Add(msg);
                    InvokeSentMessageReceived();
                });
            }
        }
    }
}
