/*
 * Sets up the app on Prism with a Unity container and starts App Center analytics and crash
 * reporting. RegisterTypes maps the navigation pages and services, and OnInitialized resolves the
 * services, shows StartPage and loads the basic data. It then picks the first real page from the
 * stored user and that user's status. Firebase handlers keep the Settings token and the server in
 * step. They also write the last message time, and on receipt its text, to the matching entry in
 * Singletons.Canais, and opening a notification goes to that channel's messages page.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Prism.Unity;
using Prism.Ioc;
using Prism;
using Prism.Navigation;
using Dortanex.Helpers;
using Dortanex.DataServices;
using Newtonsoft.Json;
using Dortanex.Models;
using Dortanex.ViewModels;
using Dortanex.Views;
using Realms;
using Plugin.FirebasePushNotification.Abstractions;
using Plugin.FirebasePushNotification;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;

namespace Dortanex
{
    public partial class App : PrismApplication
    {
        /// <summary>
        /// Set in OnInitialized; the token-refresh handler and InicializaUsuario both rely on it
        /// being resolved first.
        /// </summary>
        IUsuarioService usuarioService;
        IFileHelper fileHelper;

        public App() : this(null) { }

        /// <summary>
        /// Both App Center services are started here, before OnInitialized runs any navigation.
        /// </summary>
        public App(IPlatformInitializer initializer) : base(initializer) {

            AppCenter.Start("ios={your-ios-app-secret};" +
                            "android={your-android-app-secret};",
                    typeof(Analytics), typeof(Crashes));
        }

        protected override async void OnInitialized()
        {
            // Loads the XAML resources before any page is navigated to.
            InitializeComponent();

            // Resolved after RegisterTypes has run, and before the Firebase handlers that use
            // usuarioService are attached.
            usuarioService = Container.Resolve<IUsuarioService>();
            fileHelper = Container.Resolve<IFileHelper>();

            //Evento para caso o Token de autenticacao do firebase seja atualizado no device
            CrossFirebasePushNotification.Current.OnTokenRefresh += async (s,p) =>
            {
                // The new token is stored in Settings before the server update is awaited.
                Settings.FirebaseToken = p.Token;
                await usuarioService.AtualizaTokenFirebase();
            };

            // StartPage shows while data loads; InicializaUsuario later replaces the whole stack,
            // because its URIs start with "/".
            await NavigationService.NavigateAsync("StartPage");

            //Inicializa dados basicos como especialidades e dados da clinica
            InicializaDadosBasicos();

            //Inicializa Usuario
            await InicializaUsuario();

            //Evento para recisao de mensagem
            CrossFirebasePushNotification.Current.OnNotificationReceived += (s, p) =>
            {
                try
                {
                    string firebaseKey = string.Empty;
                    string mensagem = string.Empty;
                    // A default DateTimeOffset has 0 ticks, so the Ticks > 1 check below rejects a
                    // missing DataHorario.
                    DateTimeOffset horario = new DateTimeOffset();
                    if (p.Data.ContainsKey("FirebaseCanalUID"))
                    {
                        firebaseKey = p.Data["FirebaseCanalUID"] as string;
                    }
                    if (p.Data.ContainsKey("body"))
                    {
                        mensagem = p.Data["body"] as string;
                    }
                    if (p.Data.ContainsKey("DataHorario"))
                    {
                        horario = DateTimeHelper.StringToDateTime(p.Data["DataHorario"].ToString());
                    }
                    // Both the channel key and a time are required; a missing body still updates
                    // the channel, with empty text.
                    if (!string.IsNullOrWhiteSpace(firebaseKey) && horario.Ticks > 1)
                    {
                        // ShouldDeleteIfMigrationNeeded makes Realm delete the stored data instead
                        // of migrating when the schema changed.
                        using var db = Realm.GetInstance(new RealmConfiguration() { ShouldDeleteIfMigrationNeeded = true });
                        // Matches the first in-memory channel whose FirebaseKey equals the
                        // notification's key.
                        var canal = Singletons.Canais.FirstOrDefault(c => c.FirebaseKey == firebaseKey);
                        db.Write(() =>
                        {
                            canal.UltimaMensagemTexto = mensagem;
                            canal.UltimaMensagemHorario = horario;
                        });
                    }
                }
                catch
                {
                }
                
            };

            //Evento para abertura de notificacao remota
            CrossFirebasePushNotification.Current.OnNotificationOpened += async (s, p) =>
            {
                // Any exception from parsing, lookup, the write or navigation is caught and
                // discarded by the empty catch.
                try
                {
                    string firebaseKey = string.Empty;
                    DateTimeOffset horario = new DateTimeOffset();
                    if (p.Data.ContainsKey("FirebaseCanalUID"))
                    {
                        firebaseKey = p.Data["FirebaseCanalUID"] as string;
                    }
                    if (p.Data.ContainsKey("DataHorario"))
                    {
                        horario = DateTimeHelper.StringToDateTime(p.Data["DataHorario"].ToString());
                    }
                    if (!string.IsNullOrWhiteSpace(firebaseKey) && horario.Ticks > 1)
                    {
                        using var db = Realm.GetInstance(new RealmConfiguration() { ShouldDeleteIfMigrationNeeded = true });
                        var canal = Singletons.Canais.FirstOrDefault(c => c.FirebaseKey == firebaseKey);
                        db.Write(() =>
                        {
                            // Only the time is written here; the message text is updated only by
                            // the received-notification handler.
                            canal.UltimaMensagemHorario = horario;
                        });

                        var parameters = new NavigationParameters();
                        parameters.Add("FirebaseKey", firebaseKey);

                        // The absolute URI rebuilds the stack as NavigationPage, ConversasPage,
                        // MensagensPage, with the key passed on as FirebaseKey.
                        await NavigationService.NavigateAsync("/NavigationPage/ConversasPage/MensagensPage", parameters);
                    }
                }
                catch
                {
                }
            };
        }

        protected override void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // Each page's registration key is its type name, which is the string used in the
            // NavigateAsync calls.
            containerRegistry.RegisterForNavigation<NavigationPage>();
            containerRegistry.RegisterForNavigation<StartPage>();
            containerRegistry.RegisterForNavigation<LoginPage, LoginViewModel>();
            containerRegistry.RegisterForNavigation<CadastroPage, CadastroViewModel>();
            containerRegistry.RegisterForNavigation<ConfirmacaoPage, ConfirmacaoViewModel>();
            containerRegistry.RegisterForNavigation<DocumentosEnvioPage, DocumentosEnvioViewModel>();
            containerRegistry.RegisterForNavigation<ConversasPage, ConversasViewModel>();
            containerRegistry.RegisterForNavigation<ContatosPage, ContatosViewModel>();
            containerRegistry.RegisterForNavigation<MensagensPage, MensagensViewModel>();
            containerRegistry.RegisterForNavigation<ImagePage, ImageViewModel>();
            containerRegistry.RegisterForNavigation<MinhaContaPage, MinhaContaViewModel>();
            containerRegistry.RegisterForNavigation<QualificacoesAcademicasPage, QualificacoesAcademicasViewModel>();
            containerRegistry.RegisterForNavigation<QualificacaoAcademicaPage, QualificacaoAcademicaViewModel>();

            // IFileHelper and IKeyboardHelper are registered by the platform's initializer.
            containerRegistry.Register<IUsuarioService, UsuarioService>();
            // Plain Register gives a new instance on each resolve.
            containerRegistry.Register<ILoginService, LoginService>();
            containerRegistry.Register<ITokenService, TokenService>();
            containerRegistry.Register<IDocumentosService, DocumentosService>();
            // Registered as a singleton, so a single shared MessagesService instance is used.
            containerRegistry.RegisterSingleton<IMessagesService, MessagesService>();
        }

        void InicializaDadosBasicos() {

            // Fills Singletons before InicializaUsuario runs, so pages reached afterwards find
            // this data.
            Singletons.SetEspecialidadesData();
            Singletons.SetClinicaData();
        }

        async Task InicializaUsuario() {

            // Settings.User holds the stored user as JSON; if it is empty or whitespace,
            // navigation goes to CadastroPage.
            var usuarioJson = Settings.User;

            if (string.IsNullOrWhiteSpace(usuarioJson))
            {
                await NavigationService.NavigateAsync("/NavigationPage/CadastroPage");
            }
            else
            {
                var usuario = JsonConvert.DeserializeObject<Usuario>(usuarioJson);

                if (usuario != null)
                {
                    // Fetches details for the stored UsuarioUID; the returned string controls the
                    // branch below.
                    var response = await usuarioService.ObterDetalhes(usuario.UsuarioUID);

                    if (response == null)
                    {
                        // When the response is null, the stored copy becomes the current user.
                        Singletons.Usuario = usuario;
                    }

                    // A null or empty response leads to status routing; any other text is shown as
                    // an alert.
                    if (string.IsNullOrWhiteSpace(response))
                    {
                        if (Singletons.Usuario.Status == (int)CadastroStatus.Expirado)
                        {
                            // After the alert, the switch below still runs on the same status.
                            await MainPage.DisplayAlert("Atenção", "Conta Expirada.\nContate o suporte@support.example" ,"Ok");
                        }

                        switch ((CadastroStatus)Singletons.Usuario.Status)
                        {
                            case CadastroStatus.ConfirmacaoToken:
                                await NavigationService.NavigateAsync("/NavigationPage/ConfirmacaoPage");
                                break;
                            case CadastroStatus.EnviarDocumento:
                                await NavigationService.NavigateAsync("/NavigationPage/DocumentosEnvioPage");
                                break;
                            // Every status not matched above opens ConversasPage and then sends
                            // the Firebase token to the server.
                            default:
                                await NavigationService.NavigateAsync("/NavigationPage/ConversasPage");

                                await usuarioService.AtualizaTokenFirebase();
                                break;
                        }
                    }
                    else
                    {
                        // The response text is shown under the title Login, and no navigation
                        // follows.
                        await MainPage.DisplayAlert("Login", response, "Ok");
                    }
                }
            }
        }
    }
}
