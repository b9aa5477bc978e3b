/*
 * Lists the people a user can start a conversation with and opens the chosen conversation. Each
 * arrival clears the list and refills it with radiologists from ClinicaService, each with a local
 * placeholder or a URL image cached for 30 days. The search command replaces the list with doctors
 * matching the search text, and clearing the text restores the default list. Selecting a contact
 * asks the user service for a channel and adds a new channel to the shared Singletons.Canais list
 * and to Realm. It then resets navigation to the conversations page with the messages page on top,
 * passing the channel's FirebaseKey.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Linq;
using Dortanex.DataServices;
using Dortanex.Helpers;
using Dortanex.Models;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Realms;
using Xamarin.Forms;

namespace Dortanex.ViewModels
{
	public class ContatosViewModel : BindableBase, INavigationAware
	{
        private readonly INavigationService navigationService;
        private readonly IPageDialogService pageDialogService;
        private readonly IUsuarioService usuarioService;

        #region PROPRIEDADES

        /// <summary>
        /// The same collection instance is kept and refilled with Clear and Add, so the view's
        /// binding never has to be swapped.
        /// </summary>
        private ObservableCollection<Contato> contatos = new ObservableCollection<Contato>();
        public ObservableCollection<Contato> Contatos
        {
            get { return contatos; }
            set { SetProperty(ref contatos, value); }
        }

        private bool isBusy;
        public bool IsBusy
        {
            get { return isBusy; }
            set { SetProperty(ref isBusy, value); }
        }

        private string dadosPesquisa;
        public string DadosPesquisa
        {
            get { return dadosPesquisa; }
            set { SetProperty(ref dadosPesquisa, value); }
        }

        #endregion

        #region COMANDOS

        private DelegateCommand pesquisarCommand;
        public DelegateCommand PesquisarCommand =>
            pesquisarCommand ?? (pesquisarCommand = new DelegateCommand(async () => await PesquisarCommandExecute()));
        private DelegateCommand verificarDadosPesquisaCommand;
        public DelegateCommand VerificarDadosPesquisaCommand =>
            verificarDadosPesquisaCommand ?? (verificarDadosPesquisaCommand = new DelegateCommand(async () => await VerificarDadosPesquisaCommandExecute()));
        public DelegateCommand<Contato> SelecionarCommand { get; }

        #endregion

        public ContatosViewModel(INavigationService navigationService,
                                  IPageDialogService pageDialogService,
                                  IUsuarioService usuarioService)
        {
            this.navigationService = navigationService;
            this.pageDialogService = pageDialogService;
            this.usuarioService = usuarioService;

            // The handler sets the backing field and not IsBusy, so the flag blocks repeated taps
            // while a channel opens but sends no change notification to the view.
            SelecionarCommand = new DelegateCommand<Contato>(async (contato) =>
            {
                if (isBusy) return;

                isBusy = true;

                var canal = await usuarioService.AbrirNovoCanal(contato.ID, contato.Tipo);

                // A null channel means it could not be opened, so the alert is shown and the flag
                // cleared so another contact can be tried.
                if (canal == null)
                {
                    await pageDialogService.DisplayAlertAsync("Nova conversa", "Não foi possível iniciar a conversa", "Ok");
                    isBusy = false;
                    return;
                }

                // Channels are matched by CanalUID so reopening an existing conversation adds no
                // duplicate. A new one goes to the top of the shared list and into Realm, where the
                // conversations and messages screens look it up.
                var existe = Singletons.Canais.FirstOrDefault(c => c.CanalUID == canal.CanalUID);

                if (existe == null)
                {
                    Singletons.Canais.Insert(0, canal);
                    // The instance is disposed when this block ends; its configuration matches the
                    // one ConversasViewModel opens, ShouldDeleteIfMigrationNeeded included.
                    using var realm = Realm.GetInstance(new RealmConfiguration() { ShouldDeleteIfMigrationNeeded = true });
                    realm.Write(() => realm.Add(canal, false));
                }

                var parameters = new NavigationParameters();
                parameters.Add("FirebaseKey", canal.FirebaseKey);

                // The leading slash makes Prism rebuild the navigation stack, so going back from
                // the messages page lands on the conversations list rather than on this contacts
                // page.
                await navigationService.NavigateAsync("/NavigationPage/ConversasPage/MensagensPage", parameters);

                isBusy = false;
            });
        }

        #region INavigationAware
        public void OnNavigatedFrom(NavigationParameters parameters)
        {
            
        }

        public async void OnNavigatedTo(NavigationParameters parameters)
        {
            // This runs on every arrival, so the list is rebuilt each time, including on return
            // from another page.
            await CarregarContatos();
        }

        public void OnNavigatingTo(NavigationParameters parameters)
        {
           
        }
        #endregion

        private async Task CarregarContatos()
        {
            IsBusy = true;
            // Clearing first keeps entries from piling up across visits.
            Contatos.Clear();

            await CarregarRadiologistas();

            IsBusy = false;
        }

        private async Task CarregarRadiologistas()
        {
            var radiologistas = await ClinicaService.ObterRadiologistas();

            foreach (var r in radiologistas)
            {
                string foto;
                ImageSource img;

                // A null, empty or whitespace photo falls back to "usuario.png" for both the
                // stored URL and the displayed image.
                if (string.IsNullOrWhiteSpace(r.Foto))
                {
                    foto = "usuario.png";
                    img = ImageSource.FromFile("usuario.png");
                }
                else
                {
                    foto = r.Foto;

                    // TimeSpan(30, 0, 0, 0) is days, hours, minutes, seconds, so the downloaded
                    // photo is reused for 30 days.
                    img = new UriImageSource
                    {
                        Uri = new Uri(foto),
                        CachingEnabled = true,
                        CacheValidity = new TimeSpan(30, 0, 0, 0)
                    };

                }

                // Tipo "1" is the value this view model gives individual users, and specialty
                // groups use "2"; ID and Tipo are what SelecionarCommand passes to AbrirNovoCanal.
                Contatos.Add(new Contato
                {
                    ID = r.UsuarioUID,
                    Nome = r.Medico.Nome,
                    Informacao = r.Medico.Especialidade.Descricao,
                    FotoURL = foto,
                    Foto = img,
                    Tipo = "1"
                });
            }
        }

        /// <summary>
        /// Adds one group entry per clinic specialty held in Singletons, with Tipo "2" and no photo
        /// or description.
        /// </summary>
        private void CarregarGruposEspecialidade()
        {
            foreach (var e in Singletons.EspecialidadesDaClinica)
            {
                Contatos.Add(new Contato
                {
                    ID = e.EspecialidadeUID,
                    Nome = e.Descricao,
                    Tipo = "2"
                });
            }
        }

        private async Task PesquisarCommandExecute()
        {
            // Blank search text leaves the current list as it is; restoring the default list is
            // handled by VerificarDadosPesquisaCommandExecute.
            if (string.IsNullOrWhiteSpace(dadosPesquisa)) return;

            IsBusy = true;
            Contatos.Clear();
           
            var usuarios = await usuarioService.ObterMedicos(dadosPesquisa);

            foreach (var u in usuarios)
            {
                // Only FotoURL is set, taken as-is, so no placeholder or cached image is built as
                // in CarregarRadiologistas.
                Contatos.Add(new Contato
                {
                    ID = u.UsuarioUID,
                    Nome = u.Medico.Nome,
                    Informacao = u.Medico.Especialidade.Descricao,
                    FotoURL = u.Foto,
                    Tipo = "1"
                });
            }

            IsBusy = false;
        }

        private async Task VerificarDadosPesquisaCommandExecute()
        {
            // The default list is reloaded only when the text is blank, for example after the user
            // empties the search box; non-blank text waits for PesquisarCommand.
            if (string.IsNullOrWhiteSpace(DadosPesquisa))
            {
                await CarregarContatos();
            }
        }
    }
}
