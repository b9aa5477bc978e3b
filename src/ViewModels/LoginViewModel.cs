/*
 * Runs the login screen: the user types a phone number, and the screen checks it, checks
 * connectivity and calls the login service. An empty or whitespace reply means success. The screen
 * then routes by the status in Singletons.Usuario, which it reads only after the login call
 * returns. Any other reply is shown as the error text. Busy is raised around the service call and
 * the routing, and both commands are enabled only while Busy is false. This keeps a second login
 * or sign-up from starting mid-flight.
 */
using System.Threading.Tasks;
using Dortanex.DataServices;
using Dortanex.Helpers;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Dortanex.Models;
using System;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Plugin.Connectivity;

namespace Dortanex.ViewModels
{
    public class LoginViewModel : BindableBase
    {
        private readonly INavigationService navigationService;
        private readonly IPageDialogService pageDialogService;
        private readonly ILoginService loginService;
        private readonly ITokenService tokenService;

        private bool busy;
        private DelegateCommand entrarCommand;
        private DelegateCommand cadastroCommand;

        public bool Busy
        {
            get => busy;
            set
            {
                // SetProperty returns true only when the value really changed, so the commands are
                // re-queried only on an actual transition.
                if (SetProperty(ref busy, value))
                {
                    EntrarCommand.RaiseCanExecuteChanged();
                    CadastroCommand.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Created on first read and reused afterwards; the predicate ties its availability to
        /// Busy.
        /// </summary>
        public DelegateCommand EntrarCommand => entrarCommand ?? (entrarCommand = new DelegateCommand(async () => await EntrarCommandExecuteAsync(), () => !Busy));

        public DelegateCommand CadastroCommand => cadastroCommand ?? (cadastroCommand = new DelegateCommand(async () => await CadastroCommandExecuteAsync(), () => !Busy));


        /// <summary>
        /// Backing field for Celular; it starts empty, so validation fails until the user types
        /// something.
        /// </summary>
        string celular = string.Empty;

        public LoginViewModel(INavigationService navigationService, IPageDialogService pageDialogService, ILoginService loginService, ITokenService tokenService)
        {
            this.navigationService = navigationService;
            this.pageDialogService = pageDialogService;
            this.loginService = loginService;
            this.tokenService = tokenService;
            // busy is already false here, so SetProperty reports no change and no
            // CanExecuteChanged is raised.
            Busy = false;
        }

        private async Task EntrarCommandExecuteAsync()
        {
            // An empty string from VerificaDados means the input passed; any other text is the
            // reason it failed.
            var message = VerificaDados();

            if (string.IsNullOrWhiteSpace(message))
            {
                await EntrarAsync();
            }
            else
            {
                await pageDialogService.DisplayAlertAsync("Login", message, "Ok");
            }
        }

        private async Task EntrarAsync()
        {
            // This check runs before Busy is set, so both commands stay enabled after this alert.
            if (!CrossConnectivity.Current.IsConnected)
            {
                await pageDialogService.DisplayAlertAsync("Sem Conexão", "Seu aparelho está sem conexão, verifique e tente novamente", "Ok");
                return;
            }

            Busy = true;

            // The reply is an error text; empty or whitespace means the login succeeded.
            var response = await loginService.Login(celular);

            if (string.IsNullOrWhiteSpace(response))
            {
                // With ConfirmacaoToken, a new SMS token is requested before the confirmation page
                // opens. With EnviarDocumento, the document upload page opens. Any other status
                // goes to the conversations page. The leading slash makes Prism replace the
                // navigation stack.
                switch((CadastroStatus)Singletons.Usuario.Status)
                {
                    case CadastroStatus.ConfirmacaoToken:
                        await tokenService.ReenviarTokenPorSMS(Singletons.Usuario.UsuarioUID);
                        await navigationService.NavigateAsync("/NavigationPage/ConfirmacaoPage");
                        break;

                    case CadastroStatus.EnviarDocumento:
                        await navigationService.NavigateAsync("/NavigationPage/DocumentosEnvioPage");
                        break;

                    default:
                        await navigationService.NavigateAsync("/NavigationPage/ConversasPage");
                        break;
                }

                // Reached only after the awaited navigation completes.
                Busy = false;
            }
            else
            {
                await pageDialogService.DisplayAlertAsync("Login", response, "Ok");
                Busy = false;
            }
        }

        private async Task CadastroCommandExecuteAsync()
        {
            // Set before navigating, so neither command can fire again while the page changes; it
            // is not reset here.
            Busy = true;
            await navigationService.NavigateAsync("/NavigationPage/CadastroPage", null, useModalNavigation: false, animated: false);
        }

        public string Celular
        {
            get => celular;
            set => SetProperty(ref celular, value);
        }

        private string VerificaDados()
        {
            // Only blank or whitespace input is rejected; any other text, such as "abc", passes.
            if (string.IsNullOrWhiteSpace(celular))
                return "Favor informar o número do celular";

            return string.Empty;
        }
    }
}
