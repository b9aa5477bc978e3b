/*
 * Shows the user's open conversations from a local Realm store and refreshes them from the user
 * service. OnNavigatingTo first fills the list from Realm. OnNavigatedTo then fetches the open
 * channels and, when a list comes back, replaces every stored channel and rebuilds the list.
 * UpdateConversas makes Singletons.Canais and Conversas the same collection, so channels that
 * ContatosViewModel inserts into the shared list appear here. Selecting a channel pushes the
 * messages page with that channel's FirebaseKey.
 */
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Realms;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Dortanex.DataServices;
using Dortanex.Models;
using Dortanex.Helpers;
using System;
using System.Collections.Generic;

namespace Dortanex.ViewModels
{
	public class ConversasViewModel : BindableBase, INavigationAware
	{
        #region PROPRIEDADES
        private readonly INavigationService navigationService;
        private readonly IPageDialogService pageDialogService;
        private readonly IUsuarioService usuarioService;
        /// <summary>
        /// Opened once in the constructor and used for every Realm read and write while this view
        /// model lives.
        /// </summary>
        private readonly Realm realm;

        private bool isBusy;
        public bool IsBusy
        {
            get { return isBusy; }
            set { SetProperty(ref isBusy, value); }
        }

        private ObservableCollection<Canal> conversas;
        public ObservableCollection<Canal> Conversas
        {
            get => conversas;
            set { SetProperty(ref conversas, value); }
        }

        #endregion

        #region COMANDOS

        private DelegateCommand novaConversaCommand;
        public DelegateCommand NovaConversaCommand =>
            novaConversaCommand ?? (novaConversaCommand = new DelegateCommand(async () => await NovaConversaCommandExecute()));

        private DelegateCommand minhaContaCommand;
        public DelegateCommand MinhaContaCommand =>
            minhaContaCommand ?? (minhaContaCommand = new DelegateCommand(async () => await MinhaContaCommandExecute()));

        public DelegateCommand<Canal> SelecionarCommand { get; }

        #endregion

        public ConversasViewModel(INavigationService navigationService,
                                  IPageDialogService pageDialogService,
                                  IUsuarioService usuarioService)
        {
            this.navigationService = navigationService;
            this.pageDialogService = pageDialogService;
            this.usuarioService = usuarioService;

            realm = Realm.GetInstance(
                     new RealmConfiguration()
                     {
                         ShouldDeleteIfMigrationNeeded = true
                     });

            SelecionarCommand = new DelegateCommand<Canal>(async (canal) =>
            {
                // Unlike the contacts screen, this goes through IsBusy, so the view is told; the
                // relative page name pushes MensagensPage onto the current stack.
                if (isBusy) return;

                IsBusy = true;

                var parameters = new NavigationParameters();
                parameters.Add("FirebaseKey", canal.FirebaseKey);

                await navigationService.NavigateAsync("MensagensPage", parameters);

                IsBusy = false;
            });
        }

        #region INavigationAware
        public void OnNavigatedFrom(NavigationParameters parameters)
        {


        }

        public async void OnNavigatedTo(NavigationParameters parameters)
        {
            // The busy indicator appears only when nothing is cached, so a list that already has
            // entries refreshes quietly.
            if (Singletons.Canais.Count == 0)
            {
                IsBusy = true;
            }

            List<Canal> canais = await usuarioService.ObterCanaisAbertos();

            // A null result keeps both the stored channels and the displayed list unchanged.
            if (canais != null)
            {
                Singletons.Canais.Clear();

                // RemoveAll and the adds run in one write, so Realm ends up holding exactly the
                // fetched list: with 3 stored channels and 2 returned, 2 remain afterwards.
                realm.Write(() =>
                {
                    realm.RemoveAll<Canal>();

                    foreach (var canal in canais)
                    {
                        realm.Add(canal, false);
                    }
                });

                UpdateConversas();
            }

            IsBusy = false;
        }

        public void OnNavigatingTo(NavigationParameters parameters)
        {
            // Shows the stored channels at once, before the service call in OnNavigatedTo
            // finishes.
            UpdateConversas();
        }

        #endregion

        #region METODOS

        private void UpdateConversas()
        {
            // The collection is a copy of the Realm results, so later writes to Realm do not show
            // until this method runs again.
            var canais = new ObservableCollection<Canal>(realm.All<Canal>());
            Singletons.Canais = canais;
            Conversas = Singletons.Canais;
        }

        #endregion

        #region METODOS ASYNC

        private async Task NovaConversaCommandExecute()
        {
            await navigationService.NavigateAsync("ContatosPage");
        }

        private async Task MinhaContaCommandExecute()
        {
            await navigationService.NavigateAsync("MinhaContaPage");
        }

        #endregion
    }
}
