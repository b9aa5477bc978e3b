// Stand-in for the phone that runs the app: its platform project's head, which creates App with the
// platform's services, and a person's use of it as commands on standard input (see README).
// Settings: DORTANEX_API (the REST API, default http://127.0.0.1:5080/api), DORTANEX_HOME (the
// phone's storage folder, default ~/.dortanex) and DORTANEX_NETWORK ("off" starts it offline).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using Dortanex.DataServices;
using Dortanex.Helpers;
using Plugin.Connectivity;
using Plugin.FirebasePushNotification;
using Plugin.Media;
using Plugin.Settings;
using Prism;
using Prism.Ioc;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Dortanex.Phone
{
    static class Program
    {
        static readonly TimeSpan Limite = TimeSpan.FromSeconds(20);
        static LacoPrincipal laco;
        static Tela tela;

        static void Main()
        {
            Console.OutputEncoding = Encoding.UTF8;
            var home = Environment.GetEnvironmentVariable("DORTANEX_HOME") is { Length: > 0 } h ? h
                : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".dortanex");
            Directory.CreateDirectory(home);
            EndPoints.RestApiDortanex = Environment.GetEnvironmentVariable("DORTANEX_API") is { Length: > 0 } api ? api : "http://127.0.0.1:5080/api";
            CrossSettings.FilePath = Path.Combine(home, "settings.json");
            Rede(Environment.GetEnvironmentVariable("DORTANEX_NETWORK") != "off");

            laco = new LacoPrincipal();
            // In place of Forms.Init, which a phone's head calls, the platform services and idiom
            // are set directly.
            Device.PlatformServices = new Plataforma(laco, home);
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.RegisterSingleton<ISystemResourcesProvider>((Plataforma)Device.PlatformServices);

            laco.Post(_ =>
            {
                tela = new Tela();
                laco.DepoisDeCadaTrabalho = tela.Acompanhar;
                new App(new Inicializador(home));
            }, null);

            new Thread(LerComandos) { IsBackground = true }.Start();
            laco.Rodar();
        }

        static void LerComandos()
        {
            Imprimir(Mostrar());
            string comando;
            while ((comando = Console.ReadLine()) != null && comando.Trim() != "quit")
            {
                comando = comando.Trim();
                if (comando.Length == 0)
                    continue;
                var aviso = Executar(comando);
                var quadro = Mostrar();
                if (comando.StartsWith("wait "))
                {
                    var texto = comando.Substring(5);
                    var relogio = Stopwatch.StartNew();
                    while (!quadro.Contains(texto) && relogio.Elapsed < Limite)
                    {
                        Thread.Sleep(200);
                        quadro = Mostrar();
                    }
                    if (!quadro.Contains(texto))
                        aviso = "not shown: " + texto;
                }
                if (aviso != null)
                    Console.WriteLine(aviso);
                Imprimir(quadro);
            }
            Environment.Exit(0);
        }

        /// <summary>The phone's devices are switched here; the rest is done on the screen.</summary>
        static string Executar(string comando)
        {
            var partes = comando.Split(' ', 3);
            switch (partes[0])
            {
                case "photo":
                    // The next photo the media plugin gives is this file, not one taken with a
                    // camera.
                    CrossMedia.Current.NextPhoto = Path.GetFullPath(comando.Substring(6).Trim());
                    return null;
                case "network":
                    Rede(partes[1] == "on");
                    return null;
                case "push":
                    var push = CrossFirebasePushNotification.Current;
                    return laco.Executar(() =>
                    {
                        switch (partes[1])
                        {
                            // Token refreshes and notifications arrive only through these
                            // commands, not from Firebase, and are raised on the main thread as
                            // the plugin would raise them.
                            case "token": push.RefreshToken(partes[2]); break;
                            case "received": push.Receive(Dados(partes[2])); break;
                            case "opened": push.Open(Dados(partes[2])); break;
                        }
                        return (string)null;
                    }).Result;
                case "wait":
                case "show":
                    return null;
                default:
                    return laco.Executar(() => tela.Executar(comando)).Result;
            }
        }

        static void Rede(bool ligada)
        {
            // Connectivity is set by hand in this stub, whereas the real plugin only reports the
            // device's own network state.
            CrossConnectivity.Current.IsConnected = ligada;
            // Without a network no request leaves the phone.
            HttpClient.DefaultProxy = ligada ? new WebProxy() : new WebProxy("http://127.0.0.1:9") { BypassProxyOnLocal = false };
        }

        static IDictionary<string, object> Dados(string texto) =>
            texto.Split(';', StringSplitOptions.RemoveEmptyEntries).Select(par => par.Split('=', 2))
                .ToDictionary(par => par[0].Trim(), par => (object)(par.Length > 1 ? par[1].Trim() : ""));

        /// <summary>The screen once the app is idle: nothing queued on the main thread and no work under way but what waits for the person.</summary>
        static string Mostrar()
        {
            var relogio = Stopwatch.StartNew();
            var ociosoDesde = TimeSpan.Zero;
            while (relogio.Elapsed < Limite)
            {
                var ocioso = laco.Parado && laco.Operacoes <= laco.Executar(() => tela.DialogosAbertos).Result && laco.Parado;
                if (!ocioso)
                    ociosoDesde = relogio.Elapsed;
                else if (relogio.Elapsed - ociosoDesde > TimeSpan.FromMilliseconds(100))
                    break;
                Thread.Sleep(20);
            }
            return laco.Executar(tela.Mostrar).Result;
        }

        static void Imprimir(string quadro)
        {
            Console.WriteLine(quadro);
            Console.WriteLine();
        }

        class Inicializador : IPlatformInitializer
        {
            readonly string home;

            public Inicializador(string home)
            {
                this.home = home;
            }

            public void RegisterTypes(IContainerRegistry containerRegistry)
            {
                containerRegistry.RegisterInstance<IFileHelper>(new ArquivoLocal(home));
                containerRegistry.RegisterInstance<IKeyboardHelper>(new Teclado());
            }
        }

        class ArquivoLocal : IFileHelper
        {
            readonly string home;

            public ArquivoLocal(string home)
            {
                this.home = home;
            }

            public string GetLocalFilePath(string filename) => Path.Combine(home, filename);
        }

        /// <summary>A text screen has no keyboard to hide.</summary>
        class Teclado : IKeyboardHelper
        {
            public void HideKeyboard()
            {
            }
        }
    }
}
