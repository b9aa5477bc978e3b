/*
 * Runs the chat screen for one channel. On forward navigation it finds the channel by FirebaseKey
 * in the local Realm and loads the stored messages into the service's collection. It then fetches
 * newer ones from the server, stores them and starts listening from just after the newest
 * timestamp. Mensagens is the same instance as MessagesService.Mensagens, so items the service
 * adds appear in the view. A text or image send is added to the list first, then posted to the
 * server. It is written to Realm with the server's timestamp only on success; on failure the typed
 * text is put back.
 */
using Dortanex.DataServices;
using Dortanex.Helpers;
using Dortanex.Models;
using Plugin.Connectivity;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Realms;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Dortanex.ViewModels
{
    public class MensagensViewModel : BindableBase, INavigationAware
    {
        private readonly IPageDialogService pageDialogService;
        /// <summary>
        /// Remetente is set to the current user once, and its Mensagens collection is replaced on
        /// every forward navigation.
        /// </summary>
        public IMessagesService MessagesService;
        private readonly IKeyboardHelper keyboardHelper;
        /// <summary>
        /// Opened with ShouldDeleteIfMigrationNeeded, so a schema change wipes stored messages. The
        /// next load then finds none and fetches from DateTimeOffset.MinValue.
        /// </summary>
        private Realm realm;

        bool isBusy;
        bool isFirstStage;
        /// <summary>
        /// Set only by MoreItens and exposed without change notification.
        /// </summary>
        bool messagesLoaded;
        Canal canal;
        string descricao;
        string canalUid;
        string firebaseKey;

        /// <summary>
        /// Attachment state is filled by ObterImagemCommandExecute and cleared only after the
        /// server accepts a send.
        /// </summary>
        string imageBase64 = string.Empty;
        string fileName = string.Empty;
        string filePath = string.Empty;
        string messageText;
        ImageSource documentoImagem;

        DelegateCommand enviarCommand;
        DelegateCommand obterImagemCommand;

        public bool IsBusy
        {
            get => isBusy;
            set => SetProperty(ref isBusy, value);
        }

        public bool IsFirstStage
        {
            get => isFirstStage;
            set => SetProperty(ref isFirstStage, value);
        }

        public bool MessagesLoaded => messagesLoaded;

        public Canal Canal
        {
            get => canal;
            private set => SetProperty(ref canal, value);
        }

        public string Descricao
        {
            get => descricao;
            set => SetProperty(ref descricao, value);
        }

        public string MessageText
        {
            get => messageText;
            set => SetProperty(ref messageText, value);
        }

        public ImageSource DocumentoImagem
        {
            get => documentoImagem;
            set => SetProperty(ref documentoImagem, value);
        }

        /// <summary>
        /// Starts as its own empty collection; OnNavigatedTo replaces it with the service's
        /// collection.
        /// </summary>
        ObservableCollection<Mensagem> mensagens = new ObservableCollection<Mensagem>();
        public ObservableCollection<Mensagem> Mensagens
        {
            get => mensagens; 
            set => SetProperty(ref mensagens, value);
        }

        public DelegateCommand EnviarCommand => enviarCommand ?? (enviarCommand = new DelegateCommand(async () => await EnviarCommandExecute()));

        public DelegateCommand ObterImagemCommand => obterImagemCommand ?? (obterImagemCommand = new DelegateCommand(async () => await ObterImagemCommandExecute()));

        public DelegateCommand<Mensagem> ItemTappedCommand { get; set; }

        /// <summary>
        /// Assigned by the view; AtualizaMsgsLocais checks it for null before calling.
        /// </summary>
        public Action RefreshScrollDown { get;  set; }

        public MensagensViewModel(INavigationService navigationService, IPageDialogService pageDialogService, IMessagesService messagesService, IKeyboardHelper keyboardHelper)
        {
            this.pageDialogService = pageDialogService;
            MessagesService = messagesService;
            this.keyboardHelper = keyboardHelper;
            // Init runs before Remetente is set; Singletons.Usuario must already hold the
            // logged-in user.
            messagesService.Init();

            MessagesService.Remetente = Singletons.Usuario.UsuarioUID;

            realm = Realm.GetInstance(new RealmConfiguration()
            {
                ShouldDeleteIfMigrationNeeded = true
            });

            ItemTappedCommand = new DelegateCommand<Mensagem>(mensagem =>
            {
                keyboardHelper.HideKeyboard();

                // Only messages with an attachment URL open ImagePage; the navigation call is not
                // awaited.
                if (string.IsNullOrWhiteSpace(mensagem.AnexoURL))
                    return;

                navigationService.NavigateAsync("ImagePage", new NavigationParameters
                {
                    { "url", mensagem.AnexoURL }
                });
            });
        }

        void INavigatedAware.OnNavigatedFrom(NavigationParameters parameters)
        {}

        async void INavigatedAware.OnNavigatedTo(NavigationParameters parameters)
        {
            // Coming back from ImagePage keeps the current list and listener instead of reloading.
            if (parameters.GetNavigationMode() == NavigationMode.Back)
                return;

            IsBusy = true;

            firebaseKey = parameters["FirebaseKey"].ToString();

            Canal = realm.All<Canal>().Where(c => c.FirebaseKey == firebaseKey).FirstOrDefault();

            // For an unknown channel, nothing is loaded and no listener starts.
            if (Canal == null)
            {
                IsBusy = false;
                return;
            }

            Descricao = canal.Descricao;
            canalUid = canal.CanalUID;

            var isGrupo = canal.IsGrupo;

            // A fresh collection is created on each forward navigation, so stored messages are not
            // added twice.
            MessagesService.Mensagens = new ObservableCollection<Mensagem>();
            Mensagens = MessagesService.Mensagens;

            // This is DateTimeOffset.MinValue when nothing is stored, otherwise the last stored
            // time plus 500 ms.
            var afterDateTime = AtualizaMsgsLocais();

            var msgs = await MensagensService.ObterMensagens(canal, afterDateTime);

            if (msgs.Count > 0)
            {
                // A single write transaction handles all fetched messages. Sender names are
                // blanked for non-group channels and the text is trimmed. Each message is tagged
                // with the channel and added both to the shown list and to Realm.
                realm.Write(() => {

                    foreach (var msg in msgs)
                    {
                        if (!isGrupo)
                            msg.RemetenteNome = string.Empty;

                        msg.Texto = msg.Texto.Trim();

                        msg.CanalUID = canalUid;
                        MessagesService.Mensagens.Add(msg);
                        realm.Add(msg, false);
                    }
                });

                RefreshScrollDown();

                if(msgs.LastOrDefault() != null)
                {
                    // The channel is re-read before its summary is updated with the last fetched
                    // message.
                    Canal = realm.All<Canal>().Where(c => c.FirebaseKey == firebaseKey).FirstOrDefault();

                    realm.Write(() =>
                    {
                        canal.UltimaMensagemTexto = msgs.LastOrDefault().Texto;
                        canal.UltimaMensagemHorario = msgs.LastOrDefault().Horario;
                    });

                    // The listener starts 100 ms after the newest message, for example
                    // 12:00:00.000 becomes 12:00:00.100; UltimaMensagemHorario is nullable, hence
                    // .Value.
                    afterDateTime = canal.UltimaMensagemHorario.Value.Add(new TimeSpan(0, 0, 0, 0, 100));
                }
            }

            // The "O" format gives a round-trip ISO 8601 text that includes the local offset.
            MessagesService.StartListening(firebaseKey, afterDateTime.ToLocalTime().ToString("O"));

            IsBusy = false;
        }

        void INavigatingAware.OnNavigatingTo(NavigationParameters parameters)
        { }

        DateTimeOffset AtualizaMsgsLocais()
        {
            var msgsLocais = realm.All<Mensagem>().Where(m => m.CanalUID == canalUid);
            var ultimaMensagem = msgsLocais.LastOrDefault();

            // With no stored messages, the server fetch starts from the earliest possible time.
            if (ultimaMensagem == null)
                return DateTimeOffset.MinValue;

            // The edits happen inside a write because RemetenteNome and Texto change on objects
            // Realm manages; the channel summary is updated in the same transaction.
            realm.Write(() =>
            {
                foreach (var msg in msgsLocais)
                {
                    if (!canal.IsGrupo && !string.IsNullOrEmpty(msg.RemetenteNome))
                        msg.RemetenteNome = string.Empty;

                    msg.Texto = msg.Texto.Trim();

                    MessagesService.Mensagens.Add(msg);
                }

                canal.UltimaMensagemTexto = ultimaMensagem.Texto;
                canal.UltimaMensagemHorario = ultimaMensagem.Horario;
            });

            if (RefreshScrollDown != null)
                RefreshScrollDown();

            // Example: a last message at 10:15:30.200 gives 10:15:30.700, so the fetch skips it.
            return ultimaMensagem.Horario.Add(new TimeSpan(0, 0, 0, 0, 500));
        }

        async Task EnviarCommandExecute()
        {
            // Blank text is ignored without an alert.
            if (string.IsNullOrWhiteSpace(messageText))
                return;

            if (!CrossConnectivity.Current.IsConnected)
            {
                await pageDialogService.DisplayAlertAsync("Sem conexão", "Não é possivel enviar mensagens enquanto offline", "Ok");
                return;
            }

            await EnviaMensagem();
        }

        async Task ObterImagemCommandExecute()
        {
            keyboardHelper.HideKeyboard();

            // The media file is disposed when the method ends, after the send has finished.
            using var result = await GetFileInfoAsync();
            
            if (result == null)
                return;

            FileInfo file = new FileInfo(result.Path);
            fileName = file.Name;

            // The picture is read through the rotation-aware stream and encoded to base64; the
            // stream is closed right after.
            using (var stream = result.GetStreamWithImageRotatedForExternalStorage())
                imageBase64 = Base64.ConvertTo(stream);
            filePath = result.Path;

            DocumentoImagem = ImageSource.FromFile(result.Path);
            // Sends at once; EnviaMensagem replaces any typed text with the file name when an
            // attachment is present.
            await EnviaMensagem();
        }

        async Task EnviaMensagem()
        {
            // MensagemUID stays empty and Horario is local time. Both remain in place until the
            // server reply; HorarioFormatado uses 24-hour time, for example 14:05:09.
            var msg = new Mensagem { MensagemUID = "" };

            msg.Horario = DateTime.Now;
            msg.HorarioFormatado = DateTime.Now.ToString("HH:mm:ss");
            msg.RemetenteNome = Singletons.Usuario.Nome;
            msg.RemetenteUID = Singletons.Usuario.UsuarioUID;
            msg.Texto = messageText?.Trim();
            msg.AnexoURL = filePath;
            msg.TipoMensagem = (int)TipoMensagem.Mensagem;

            // An attachment turns the message into an Image type whose text is the file name.
            if(!string.IsNullOrWhiteSpace(msg.AnexoURL))
            {
                msg.Texto = fileName;
                msg.TipoMensagem = (int)TipoMensagem.Image;
            }

            // The message is shown before the server call; InvokeSentMessageReceived tells the
            // service's listeners about it.
            Mensagens.Add(msg);
            MessagesService.InvokeSentMessageReceived();

            // Form payload for the server; TipoMensagemID is the enum's numeric value as text.
            var objMensagem = new Dictionary<string, string>
            {
                { "UsuarioUID", msg.RemetenteUID },
                { "CanalUID", canalUid },
                { "TipoMensagemID", msg.TipoMensagem.ToString() },
                { "Mensagem", msg.Texto },
                { "AnexoNome", fileName },
                { "AnexoBase64", imageBase64 }
            };

            // The text is kept and the box cleared during sending, so it can be restored if the
            // send fails.
            string textoEnviar = messageText;
            MessageText = string.Empty;

            var result = await MensagensService.EnviarMensagem(objMensagem);
            
            if(result.IsOk)
            {
                fileName = string.Empty;
                filePath = string.Empty;
                imageBase64 = string.Empty;

                // The server's timestamp replaces the local one before the message and the
                // channel's last time are stored.
                msg.Horario = (DateTimeOffset)result.Content;

                realm.Write(() =>
                {
                    realm.Add(msg, false);
                    Canal.UltimaMensagemHorario = msg.Horario;
                });
            }
            else
            {
                // The shown entry stays in the list but is not written to Realm.
                MessageText = textoEnviar;
                await pageDialogService.DisplayAlertAsync("Envio da Mensagem", result.Message, "Ok");
            }
        }

        async Task<MediaFile> GetFileInfoAsync()
        {
            var action = await pageDialogService.DisplayActionSheetAsync("Selecione:", "Cancelar", null, "Câmera", "Fotos");

            // Cancel or a dismissed sheet matches neither option and yields null.
            switch(action)
            {
                case "Fotos":
                    return await SelecionarCommandExecute();
                case "Câmera":
                    return await FotografarCommandExecute();
                default:
                    return null;
            }
        }

        async Task<MediaFile> SelecionarCommandExecute()
        {
            // Initialize is awaited before the support check so the plugin reports real
            // capabilities.
            await CrossMedia.Current.Initialize();

            if (!CrossMedia.Current.IsPickPhotoSupported)
            {
                return null;
            }

            return await CrossMedia.Current.PickPhotoAsync(new PickMediaOptions
            {
                PhotoSize = PhotoSize.Small
            });
        }

        async Task<MediaFile> FotografarCommandExecute()
        {
            if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
            {
                return null;
            }

            // Each capture uses the same fixed name inside the app's folder.
            return await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions
            {
                Directory = "Dortanex",
                Name = "documento.jpg",
                PhotoSize = PhotoSize.Small
            });
        }

        /// <summary>
        /// Puts all but the newest 20 service messages that the list does not hold yet at its
        /// front; with 20 or fewer nothing is added.
        /// </summary>
        public void MoreItens()
        {
            // Taken first: the list may be the service's own collection, which grows as it goes.
            var anteriores = MessagesService.Mensagens.Take(MessagesService.Mensagens.Count() - 20).Except(Mensagens).ToList();
            // Inserting at 0, 1, 2… keeps the older messages in their original order above the
            // current ones. For example, 25 in the service with the first 5 missing puts those 5
            // at indexes 0–4.
            for(var i = 0; i < anteriores.Count; i++)
            {
                Mensagens.Insert(i, anteriores[i]);
            }

            // Set even when nothing was inserted.
            messagesLoaded = true;
        }
    }
}
