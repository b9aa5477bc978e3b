/*
 * Backs the form that adds or edits one academic qualification. OnNavigatedTo fills the fields and
 * a stored UID when the caller passes the parameters of an existing item. Saving then chooses
 * between inclusion and update based on whether that UID is empty. After either call succeeds, an
 * alert is shown and the page goes back. The year picker offers the last 100 years, newest first.
 */
using Dortanex.DataServices;
using Dortanex.Helpers;
using Dortanex.Models;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Dortanex.ViewModels
{
    public class QualificacaoAcademicaViewModel : BindableBase, INavigationAware
    {
        readonly INavigationService _navigationService;
        readonly IPageDialogService _pageDialogService;

        #region Properties
        bool _isBusy;
        public bool IsBusy
        {
            get => _isBusy;
            set
            {
                if (SetProperty(ref _isBusy, value))
                {
                    // Only the save command depends on IsBusy, so it is the only one refreshed.
                    SalvarQualificacaoCommand.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Stays empty for a new qualification; a non-empty value makes saving an update instead of
        /// an inclusion.
        /// </summary>
        string _uid;
        string _descricao;
        public string Descricao
        {
            get => _descricao;
            set => SetProperty(ref _descricao, value);
        }

        string _local;
        public string Local
        {
            get => _local;
            set => SetProperty(ref _local, value);
        }

        string _ano;
        public string Ano
        {
            get => _ano;
            set => SetProperty(ref _ano, value);
        }

        public List<string> Anos { get; }
        #endregion

        #region Commands
        DelegateCommand _salvarQualificacaoCommand;
        public DelegateCommand SalvarQualificacaoCommand =>
            _salvarQualificacaoCommand ?? (_salvarQualificacaoCommand = new DelegateCommand(async () => await SalvarQualificacaoCommandExecute(), () => !IsBusy));
        #endregion

        public QualificacaoAcademicaViewModel(INavigationService navigationService, IPageDialogService pageDialogService)
        {
            _uid = string.Empty;
            _descricao = string.Empty;
            _local = string.Empty;
            // Defaults to the current year, which is also the first entry of Anos.
            _ano = DateTime.Now.Year.ToString();

            // The capacity matches the 100 years added below.
            Anos = new List<string>(100);
            _navigationService = navigationService;
            _pageDialogService = pageDialogService;
            // _isBusy is already false, so this raises no notification.
            IsBusy = false;

            // With current year Y, the list runs from Y down to Y-99, which makes 100 strings.
            for (int ano = DateTime.Now.Year; ano > DateTime.Now.Year - 100; ano--)
            {
                Anos.Add(ano.ToString());
            }
        }

        async Task SalvarQualificacaoCommandExecute()
        {
            // Uses the UID set in OnNavigatedTo to choose between the two requests.
            if (string.IsNullOrWhiteSpace(_uid))
            {
                await IncluirQualificacao();
            }
            else
            {
                await AtualizarQualificacao();
            }
        }

        async Task IncluirQualificacao()
        {
            IsBusy = true;
            // Sends no UID, since the qualification does not exist yet.
            var dic = new Dictionary<string, string>();
            dic.Add("MedicoUID", Singletons.Usuario.Medico.MedicoUID);
            dic.Add("QualificacaoAcademica", _descricao);
            dic.Add("LocalConclusao", _local);
            dic.Add("AnoConclusao", _ano);
            var response = await MedicosService.AdicionarQualificacao(dic);
            IsBusy = false;

            // Inclusion counts any non-null response as success and shows a fixed failure message
            // on null; it does not use the empty-string convention of the update.
            if (response != null)
            {
                await _pageDialogService.DisplayAlertAsync("Qualificação", "Dados atualizados com sucesso", "Ok");
                // Going back returns to the list, whose OnNavigatedTo reloads it.
                await _navigationService.GoBackAsync();
            }
            else
            {
                await _pageDialogService.DisplayAlertAsync("Qualificação", "Não foi possível incluir a atualização", "Ok");
            }
        }

        async Task AtualizarQualificacao()
        {
            IsBusy = true;
            var dic = new Dictionary<string, string>();
            dic.Add("MedicoUID", Singletons.Usuario.Medico.MedicoUID);
            // The UID tells the service which existing qualification to replace.
            dic.Add("QualificacaoAcademicaUID", _uid);
            dic.Add("QualificacaoAcademica", _descricao);
            dic.Add("LocalConclusao", _local);
            dic.Add("AnoConclusao", _ano);
            var response = await MedicosService.AtualizarQualificacao(dic);
            IsBusy = false;

            // An empty response means success; any other text is shown to the user as the error.
            if (string.IsNullOrWhiteSpace(response))
            {
                await _pageDialogService.DisplayAlertAsync("Qualificação", "Dados atualizados com sucesso.", "Ok");
                await _navigationService.GoBackAsync();
            }
            else
            {
                await _pageDialogService.DisplayAlertAsync("Qualificação", response, "Ok");
            }
        }

        void INavigatedAware.OnNavigatedFrom(NavigationParameters parameters)
        {
        }

        void INavigatedAware.OnNavigatedTo(NavigationParameters parameters)
        {
            // The list page passes four parameters when editing and none for a new item, so more
            // than one parameter means editing; all four keys are then read.
            if (parameters.Count > 1)
            {
                _uid = parameters["QualificacaoAcademicaUID"].ToString();
                Descricao = parameters["Descricao"].ToString();
                Local = parameters["Local"].ToString();
                Ano = parameters["Ano"].ToString();
            }
        }

        void INavigatingAware.OnNavigatingTo(NavigationParameters parameters)
        {
        }
    }
}
