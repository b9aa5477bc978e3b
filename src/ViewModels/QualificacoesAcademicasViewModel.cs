/*
 * Backs the list of the doctor's academic qualifications. The list is reloaded from MedicosService
 * each time the page is navigated to, which also refreshes it on return from the edit page.
 * Selecting an item opens QualificacaoAcademicaPage with its four fields as parameters, and the
 * new command opens the same page with none, which that page treats as a new entry. Removing calls
 * the service first and takes the item out of the list only on success. The select and remove
 * handlers use IsBusy to ignore taps while one of them is still running.
 */
using Dortanex.DataServices;
using Dortanex.Models;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace Dortanex.ViewModels
{
    public class QualificacoesAcademicasViewModel : BindableBase, INavigationAware
    {
        readonly INavigationService _navigationService;
        readonly IPageDialogService _pageDialogService;

        #region Properties
        bool _isBusy;
        public bool IsBusy
        {
            get => _isBusy;
            set => SetProperty(ref _isBusy, value);
        }

        ObservableCollection<QualificacaoAcademica> _qualificacoes;
        public ObservableCollection<QualificacaoAcademica> Qualificacoes
        {
            get => _qualificacoes;
            set => SetProperty(ref _qualificacoes, value);
        }
        #endregion

        #region Commands
        DelegateCommand _novaQualificacaoCommand;
        public DelegateCommand NovaQualificacaoCommand =>
            _novaQualificacaoCommand ?? (_novaQualificacaoCommand = new DelegateCommand(async () => await NovoCommandExecute()));

        /// <summary>
        /// The tapped qualification is passed as the command parameter.
        /// </summary>
        public DelegateCommand<QualificacaoAcademica> SelecionarQualificacaoCommand { get; }

        public DelegateCommand<QualificacaoAcademica> RemoverQualificacaoCommand { get; }
        #endregion

        public QualificacoesAcademicasViewModel(INavigationService navigationService, IPageDialogService pageDialogService)
        {
            _navigationService = navigationService;
            _pageDialogService = pageDialogService;
            IsBusy = false;

            SelecionarQualificacaoCommand = new DelegateCommand<QualificacaoAcademica>(async (qualificacao) =>
            {
                // These generic commands have no CanExecute, so the flag is checked by hand to
                // drop repeated taps.
                if (_isBusy)
                    return;

                IsBusy = true;

                // These keys must match the ones QualificacaoAcademicaViewModel.OnNavigatedTo
                // reads.
                var parameters = new NavigationParameters
                {
                    { "QualificacaoAcademicaUID", qualificacao.QualificacaoAcademicaUID },
                    { "Descricao", qualificacao.Descricao },
                    { "Local", qualificacao.Local },
                    { "Ano", qualificacao.Ano }
                };

                await _navigationService.NavigateAsync("QualificacaoAcademicaPage", parameters);

                // Reset once NavigateAsync has completed, so the list can be tapped again after
                // returning.
                IsBusy = false;
            });

            RemoverQualificacaoCommand = new DelegateCommand<QualificacaoAcademica>(async (qualificacao) =>
            {
                if (_isBusy)
                    return;

                IsBusy = true;

                var uid = qualificacao.QualificacaoAcademicaUID;
                if (await RemoverQualificacao(uid))
                {
                    // The local list changes only after the server confirms, so a failed removal
                    // leaves the item visible.
                    Qualificacoes.Remove(qualificacao);
                }

                IsBusy = false;
            });
        }

        void INavigatedAware.OnNavigatedFrom(NavigationParameters parameters)
        {
        }

        /// <summary>
        /// async void because the interface method returns void; the load runs without the caller
        /// waiting for it.
        /// </summary>
        async void INavigatedAware.OnNavigatedTo(NavigationParameters parameters)
        {
            await CarregarQualificacoes();
        }

        void INavigatingAware.OnNavigatingTo(NavigationParameters parameters)
        {
        }

        async Task CarregarQualificacoes()
        {
            IsBusy = true;
            var qualificacoes = await MedicosService.ObterQualificacoes();
            // The collection is replaced as a whole, so setting the property notifies the bound
            // list.
            Qualificacoes = new ObservableCollection<QualificacaoAcademica>(qualificacoes);

            IsBusy = false;
        }

        async Task<bool> RemoverQualificacao(string uid)
        {
            var response = await MedicosService.RemoverQualificacao(uid);

            // An empty response means the removal worked; otherwise the returned text is shown and
            // false is returned.
            if (string.IsNullOrWhiteSpace(response))
            {
                return true;
            }
            else
            {
                await _pageDialogService.DisplayAlertAsync("Qualificação", response, "Ok");
                return false;
            }
        }

        async Task NovoCommandExecute()
        {
            // No parameters are passed, so the edit page starts empty and includes a new
            // qualification.
            await _navigationService.NavigateAsync("QualificacaoAcademicaPage");
        }
    }
}
