/*
 * Backs a sign-up form whose bound fields (name, mobile, email, CRM and state) are checked by
 * VerificaDados and then posted through IUsuarioService.Cadastro. An empty reply from the service
 * counts as success and moves to the confirmation page. Any other reply is shown to the user as
 * the error text. The Busy flag is shared by both commands and disables them while a request or
 * navigation is in progress.
 */
using System;
using Prism.Navigation;
using Xamarin.Forms;
using Prism.Mvvm;
using Plugin.Connectivity;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.AppCenter.Crashes;
using Dortanex.Helpers;
using System.Collections.Generic;
using Prism.Services;
using Prism.Commands;
using Dortanex.DataServices;
using Realms;
using System.Linq;
using Dortanex.Models;

namespace Dortanex.ViewModels
{
    public class CadastroViewModel : BindableBase
    {
        private readonly INavigationService navigationService;
        private readonly IPageDialogService pageDialogService;
        private readonly IUsuarioService usuarioService;

        private string nome;
        private string celular;
        private string email;
        private string crm;
        private UnidadeFederacao uf;
        private bool busy;
        private DelegateCommand cadastrarCommand;
        private DelegateCommand loginCommand;

        /// <summary>
        /// The setter notifies the commands only when the value really changes, so their CanExecute
        /// (!Busy) is re-evaluated exactly on each switch.
        /// </summary>
        public bool Busy { get => busy; set { if (SetProperty(ref busy, value)) { CadastrarCommand.RaiseCanExecuteChanged(); LoginCommand.RaiseCanExecuteChanged();} } }

        /// <summary>
        /// The command is created on first access. Its async lambda returns to the caller before
        /// the work finishes, so only Busy keeps a second tap from running the handler again.
        /// </summary>
        public DelegateCommand CadastrarCommand => cadastrarCommand ?? (cadastrarCommand = new DelegateCommand(async () => await CadastrarCommandExecute(), () => !Busy));
        public DelegateCommand LoginCommand => loginCommand ?? (loginCommand = new DelegateCommand(async () => await LoginCommandExecute(), () => !Busy));

        /// <summary>
        /// The state list is built once per view model, ordered by Sigla, for the picker bound to
        /// UF.
        /// </summary>
        public List<UnidadeFederacao> UnidadesFederacao { get; } = UnidadeFederacaoDataService.GetAll().OrderBy(e => e.Sigla).ToList();

        public CadastroViewModel(INavigationService navigationService, IPageDialogService pageDialogService, IUsuarioService usuarioService)
        {
            this.navigationService = navigationService;
            this.pageDialogService = pageDialogService;
            this.usuarioService = usuarioService;
            // busy already defaults to false, so this assignment raises no notification.
            Busy = false;
        }

        private async Task LoginCommandExecute()
        {
            // Busy is never cleared here, so both commands stay disabled while the absolute path
            // replaces the navigation stack with the login page.
            Busy = true;
            await navigationService.NavigateAsync("/NavigationPage/LoginPage", null, true);
        }

        private async Task CadastrarCommandExecute()
        {
            // VerificaDados signals a valid form with an empty string and an error with the
            // message text to show.
            var message = VerificaDados();
            if (string.IsNullOrWhiteSpace(message))
                await Cadastrar();
            else
                await pageDialogService.DisplayAlertAsync("Login", message, "Ok");
        }


        private async Task Cadastrar()
        {
            // Connectivity is checked before Busy is set, so an offline attempt leaves the
            // commands enabled for a retry.
            if (!CrossConnectivity.Current.IsConnected)
            {
                await pageDialogService.DisplayAlertAsync("Sem Conexão", "Seu aparelho está sem conexão, verifique e tente novamente", "Ok");
                return;
            }

            Busy = true;

            // uf.Sigla cannot throw here, because VerificaDados has already refused a null uf.
            var dataToPost = new Dictionary<string, string>
            {
                {"NomeCompleto", nome},
                {"Celular", celular},
                {"Email", email},
                {"Crm", crm},
                {"Uf", uf.Sigla}
            };

            // The service's reply is a status: blank means the sign-up succeeded, and any other
            // text is a message for the user.
            var response = await usuarioService.Cadastro(dataToPost);

            // Busy is cleared before navigating or alerting, so the form is usable again if the
            // alert is shown.
            Busy = false;

            if (string.IsNullOrWhiteSpace(response))
                await navigationService.NavigateAsync("/NavigationPage/ConfirmacaoPage");
            else
                await pageDialogService.DisplayAlertAsync("Cadastro", response, "Ok");            
        }

        /// <summary>
        /// Fields are checked in form order and only the first missing one is reported. For
        /// example, with a blank email and a blank CRM, only the email message comes back.
        /// </summary>
        private string VerificaDados()
        {
            if (string.IsNullOrWhiteSpace(nome))
                return "Favor informar o nome completo";

            // Digits are stripped from the name and the result trimmed, written through Nome so
            // the view shows the cleaned value. A name of only digits becomes empty here and is
            // refused as missing.
            Nome = new string(nome.Where(c => c < '0' || c > '9').ToArray()).Trim();
            if (string.IsNullOrWhiteSpace(nome))
                return "Favor informar o nome completo";

            if (string.IsNullOrWhiteSpace(celular))
                return "Favor informar o número do celular";
           
            if (string.IsNullOrWhiteSpace(email))
                return "Favor informar o seu email";

            if (string.IsNullOrWhiteSpace(crm))
                return "Favor informar o seu CRM";

            // UF is chosen from UnidadesFederacao rather than typed, so null means nothing was
            // picked.
            if (uf == null)
                return "Favor informar o estado do seu CRM";

            return string.Empty;
        }

        public string Nome { get => nome; set => SetProperty(ref nome, value); }
        public string Celular { get => celular; set => SetProperty(ref celular, value); }
        public string Email { get => email; set => SetProperty(ref email, value); }
        public string CRM { get => crm; set => SetProperty(ref crm, value); }
        public UnidadeFederacao UF { get => uf; set => SetProperty(ref uf, value); }
    }
}
