/*
 * Handles the account-confirmation screen for the user held in Singletons.Usuario, which must
 * already be set before any command runs. ValidarCommand sends the typed code to
 * ITokenService.ConfirmaToken, then fetches the user's details and picks the next page from
 * Singletons.Usuario.Status. The other two commands ask for the code to be sent again, by SMS or
 * by email. Every service call returns a blank string on success and message text otherwise. All
 * three commands share the Busy flag and are disabled together.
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
using Prism.Services;
using Prism.Commands;
using Dortanex.DataServices;
using Dortanex.Models;
using Realms;

namespace Dortanex.ViewModels
{
    public class ConfirmacaoViewModel : BindableBase
    {
        private readonly INavigationService navigationService;
        private readonly IPageDialogService pageDialogService;
        private readonly ITokenService tokenService;
        private readonly IUsuarioService usuarioService;
        private readonly IFileHelper fileHelper;

        private string token = string.Empty;
        private bool busy;
        private DelegateCommand validarCommand;
        private DelegateCommand reenviarCommand;
        private DelegateCommand reenviarPorEmailCommand;

        /// <summary>
        /// Raising CanExecuteChanged on all three commands keeps validation and both resend
        /// requests from overlapping.
        /// </summary>
        public bool Busy { get => busy; set { if (SetProperty(ref busy, value)) { ValidarCommand.RaiseCanExecuteChanged(); ReenviarCommand.RaiseCanExecuteChanged(); ReenviarPorEmailCommand.RaiseCanExecuteChanged(); } } }

        public DelegateCommand ValidarCommand => validarCommand ?? (validarCommand = new DelegateCommand(async () => await ValidarCommandExecute(), () => !Busy));
        public DelegateCommand ReenviarCommand => reenviarCommand ?? (reenviarCommand = new DelegateCommand(async () => await ReenviarCommandExecute(), () => !Busy));
        public DelegateCommand ReenviarPorEmailCommand => reenviarPorEmailCommand ?? (reenviarPorEmailCommand = new DelegateCommand(async () => await ReenviarPorEmailCommandExecute(), () => !Busy));

        public ConfirmacaoViewModel(INavigationService navigationService, IPageDialogService pageDialogService, ITokenService tokenService, IUsuarioService usuarioService, IFileHelper fileHelper)
        {
            this.navigationService = navigationService;
            this.pageDialogService = pageDialogService;
            this.tokenService = tokenService;
            this.usuarioService = usuarioService;
            this.fileHelper = fileHelper;
            Busy = false;
        }

        private async Task ValidarCommandExecute()
        {
            // A blank or whitespace code is refused locally; no request is made and Busy is left
            // untouched.
            if (string.IsNullOrWhiteSpace(token))
                await pageDialogService.DisplayAlertAsync("Validação", "Favor informar o Código de Validação", "Ok");
            else
            {
                Busy = true;

                // The code is checked against the current user's UsuarioUID. A non-blank reply is
                // the rejection message.
                var response = await tokenService.ConfirmaToken(Singletons.Usuario.UsuarioUID, token);
                if (!string.IsNullOrWhiteSpace(response))
                {
                    // Busy is cleared before the alert so the user can correct the code and try
                    // again.
                    Busy = false;
                    await pageDialogService.DisplayAlertAsync("Validação", response, "Ok");
                    return;
                }

                // The status test below runs only when this details request returns blank.
                response = await usuarioService.ObterDetalhes(Singletons.Usuario.UsuarioUID);
                if (string.IsNullOrWhiteSpace(response))
                {
                    // Users whose documents are already sent, or who are active, skip the document
                    // step. For example, an Ativo user goes straight to ConversasPage.
                    if (Singletons.Usuario.Status == (int)Usuario.StatusUsuario.DocumentosEnviados || Singletons.Usuario.Status == (int)Usuario.StatusUsuario.Ativo)
                    {
                        await navigationService.NavigateAsync("/NavigationPage/ConversasPage");
                        // The Firebase token update runs only after navigation to the
                        // conversations page has been awaited.
                        await usuarioService.AtualizaTokenFirebase();
                    }
                    else
                    {
                        // Any other status is set to Confirmado in memory before the document
                        // upload page opens.
                        Singletons.Usuario.Status = (int)Usuario.StatusUsuario.Confirmado;

                        await navigationService.NavigateAsync("/NavigationPage/DocumentosEnvioPage");
                    }
                }
                else
                    await pageDialogService.DisplayAlertAsync("Validação", response, "Ok");

                // This runs after navigation or after the details error alert, so the commands are
                // re-enabled on both paths.
                Busy = false;
            }
        }

        private async Task ReenviarCommandExecute()
        {
            Busy = true;
            // Busy stays set until the alert is closed, covering both the request and the user's
            // acknowledgement.
            var response = await tokenService.ReenviarTokenPorSMS(Singletons.Usuario.UsuarioUID);
            if (string.IsNullOrWhiteSpace(response))
                await pageDialogService.DisplayAlertAsync("Validação", "Pedido para reenvio de SMS efetuado.", "Ok");  
            else
                await pageDialogService.DisplayAlertAsync("Validação", response, "Ok");
            Busy = false;
        }
        private async Task ReenviarPorEmailCommandExecute()
        {
            Busy = true;
            // This mirrors the SMS resend, differing only in the channel requested and the
            // confirmation text.
            var response = await tokenService.ReenviarTokenPorEmail(Singletons.Usuario.UsuarioUID);
            if (string.IsNullOrWhiteSpace(response))
                await pageDialogService.DisplayAlertAsync("Validação", "Pedido para reenvio por email efetuado.", "Ok");
            else
                await pageDialogService.DisplayAlertAsync("Validação", response, "Ok");
            Busy = false;
        }

        /// <summary>
        /// The code is bound from the view and sent as-is, with no trimming.
        /// </summary>
        public string Token { get => token; set => SetProperty(ref token, value); }
    }
}
