/*
 * Contract for a message source: Mensagens exposes Mensagem items as an observable collection,
 * StartListening takes a channel and a date-time string, and Remetente is write-only.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Dortanex.Models;

namespace Dortanex.DataServices
{
    public interface IMessagesService
    {
        Task Init();

        string Remetente { set; }

        ObservableCollection<Mensagem> Mensagens { get; set; }

        void StartListening(string channel, string afterDateTime);

        void InvokeSentMessageReceived();

        event EventHandler SentMessageReceived;
    }
}
