using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Dortanex.Tests
{
    /// <summary>The server stand-in on a free loopback port, shared by the tests; its console is kept.</summary>
    public sealed class Servidor : IDisposable
    {
        /// <summary>
        /// Shared by every Servidor in the process and raised with Interlocked, so each NovoMedico
        /// call gets a different phone number.
        /// </summary>
        static int celulares;
        readonly Process processo;
        readonly List<string> console = new List<string>();
        readonly HttpClient http = new HttpClient();

        public Servidor()
        {
            // Port 0 lets the server take any free port; the port it took is learned from its
            // console line below.
            processo = Iniciar("stubs/Server", "Dortanex.Server.dll", new Dictionary<string, string> { ["DORTANEX_SERVER"] = "http://127.0.0.1:0" });
            // The handler is attached before BeginOutputReadLine, so no line read from the console
            // is lost.
            processo.OutputDataReceived += (_, e) => { lock (console) console.Add(e.Data); };
            processo.BeginOutputReadLine();
            Url = Esperar(linha => linha.Contains("Now listening on: ") ? linha.Substring(linha.IndexOf("http")).Trim() : null);
        }

        public string Url { get; }
        public string Api => Url + "/api";

        public static Process Iniciar(string projeto, string dll, Dictionary<string, string> ambiente)
        {
            var saida = new DirectoryInfo(AppContext.BaseDirectory);
            var raiz = saida;
            while (!File.Exists(Path.Combine(raiz.FullName, "Dortanex.sln")))
                raiz = raiz.Parent;
            // The test output's own two folder names are reused, e.g. bin/Debug/net6.0 gives
            // stubs/Server/bin/Debug/net6.0/Dortanex.Server.dll, so the other project must be
            // built with the same configuration and framework.
            var inicio = new ProcessStartInfo("dotnet", Path.Combine(raiz.FullName, projeto, "bin", saida.Parent.Name, saida.Name, dll))
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                StandardOutputEncoding = Encoding.UTF8,
                UseShellExecute = false
            };
            foreach (var (chave, valor) in ambiente)
                inicio.Environment[chave] = valor;
            return Process.Start(inicio);
        }

        /// <summary>The first console line that answers, waiting a little for it.</summary>
        public string Esperar(Func<string, string> resposta)
        {
            // Up to 100 tries 100 ms apart, about ten seconds; the last matching line wins, so a
            // newer code replaces an older one for the same number.
            for (var i = 0; i < 100; i++)
            {
                lock (console)
                {
                    var achada = console.Where(l => l != null).Select(resposta).LastOrDefault(r => r != null);
                    if (achada != null)
                        return achada;
                }
                Thread.Sleep(100);
            }
            // The whole console goes into the message, to show what the server printed instead.
            throw new TimeoutException("server console: " + string.Join("\n", console));
        }

        /// <summary>
        /// The last code the server sent to this number ("SMS CELULAR: CODE"), once the console
        /// holds at least the enviados codes that the step knows were sent.
        /// </summary>
        public string Codigo(string celular, string canal = "SMS", int enviados = 1)
        {
            // Counting first keeps a resent code from being missed: with enviados 2 it waits until
            // two lines for the number exist, then Esperar returns the text after the last space
            // of the newest.
            Linhas($"{canal} {celular}: ", enviados);
            return Esperar(l => l.StartsWith($"{canal} {celular}: ") ? l.Substring(l.LastIndexOf(' ') + 1) : null);
        }

        /// <summary>How many console lines start so, waiting a little until there are at least minimo.</summary>
        public int Linhas(string inicio, int minimo = 0)
        {
            int Contar()
            {
                lock (console)
                    return console.Count(l => l != null && l.StartsWith(inicio));
            }
            // Up to 50 waits of 100 ms; with minimo 0 it counts once and returns.
            for (var i = 0; i < 50 && Contar() < minimo; i++)
                Thread.Sleep(100);
            return Contar();
        }

        public JsonElement Post(string rota, object corpo)
        {
            // Blocks on the results, and the body is parsed as JSON whatever the status, so a body
            // that is not JSON throws here.
            var resposta = http.PostAsync(Api + "/" + rota, new StringContent(JsonSerializer.Serialize(corpo), Encoding.UTF8, "application/json")).Result;
            return JsonDocument.Parse(resposta.Content.ReadAsStringAsync().Result).RootElement;
        }

        /// <summary>
        /// A doctor made through the API, to start a job from: registered (status 1), confirmed
        /// (2) or with documents sent (3).
        /// </summary>
        public Medico NovoMedico(string nome, int status = 3)
        {
            // E.g. the third number made in process 4321 is "1198" + "000003" + "21",
            // "119800000321".
            var celular = $"1198{Interlocked.Increment(ref celulares):D6}{Environment.ProcessId % 100:D2}";
            var usuario = Post("Usuario/Cadastro2", new { NomeCompleto = nome, Celular = celular, Email = celular + "@example.com", Crm = "1234", Uf = "SP" });
            var medico = new Medico(usuario.GetProperty("UsuarioUID").GetString(), usuario.GetProperty("Medico").GetProperty("MedicoUID").GetString(), celular, nome);
            // The levels build on each other: status 3 confirms the token first, then sends the
            // documents.
            if (status >= 2)
                Confirmar(medico);
            if (status >= 3)
                EnviarDocumentos(medico);
            return medico;
        }

        /// <summary>
        /// enviados goes to Codigo when more codes than one were sent to this number.
        /// </summary>
        public void Confirmar(Medico medico, int enviados = 1) =>
            Post("Usuario/ConfirmaToken", new { medico.UsuarioUID, CelularToken = Codigo(medico.Celular, enviados: enviados) });

        public void EnviarDocumentos(Medico medico) =>
            Post("Doc", new { medico.MedicoUID, ListaDocumentosAnexo = new[] { new { DocumentoNome = "rg.png", DocumentoBase64 = "AA==" } } });

        /// <summary>The conversation of the two, opened on the server; answers its CanalUID.</summary>
        public string Conversa(Medico medico, string destinoUID) =>
            Post("Chat/Canal/Novo", new { medico.UsuarioUID, ClinicaUID = "29fd4193-beea-4c0d-892e-934376ef20ca", DestinoUID = destinoUID, TipoCanal = "1" }).GetProperty("CanalUID").GetString();

        /// <summary>A message that someone else sends, as their own phone would; answers its time.</summary>
        public DateTimeOffset Mensagem(string usuarioUID, string canalUID, string texto) =>
            Post("Chat/Mensagem", new { UsuarioUID = usuarioUID, CanalUID = canalUID, TipoMensagemID = "1", Mensagem = texto, AnexoNome = "", AnexoBase64 = "" })
                .GetProperty("DataCadastro").GetDateTimeOffset();

        /// <summary>
        /// The date is DateTimeOffset.MinValue in round-trip "O" form, the earliest time that can
        /// be given.
        /// </summary>
        public JsonElement Mensagens(string canalUID) =>
            Post("Chat/Mensagem/-1", new { CanalUID = canalUID, DataMensagem = DateTimeOffset.MinValue.ToString("O") });

        public void Dispose()
        {
            // Waiting for the exit after Kill makes sure the process is gone when Dispose returns.
            processo.Kill();
            processo.WaitForExit();
        }
    }

    /// <summary>
    /// A proxy between the phone and the server: it passes each request on, but answers the one
    /// route set with Responder itself, as a server in trouble would.
    /// </summary>
    public sealed class Desvio : IDisposable
    {
        readonly HttpListener ouvinte = new HttpListener();
        readonly HttpClient http = new HttpClient();
        readonly Servidor servidor;
        (string Rota, int Status, string Tipo, string Corpo) resposta;

        public Desvio(Servidor servidor)
        {
            this.servidor = servidor;
            // Port 0 makes the system choose a free port; the listener is stopped again so
            // HttpListener can take that port.
            var livre = new TcpListener(IPAddress.Loopback, 0);
            livre.Start();
            Api = $"http://127.0.0.1:{((IPEndPoint)livre.LocalEndpoint).Port}/api";
            livre.Stop();
            // HttpListener prefixes must end with "/".
            ouvinte.Prefixes.Add(Api + "/");
            ouvinte.Start();
            // The loop runs in the background and is not awaited; it ends once the listener stops.
            Task.Run(Atender);
        }

        public const string PaginaDeErro = "<html><body><h1>502 Bad Gateway</h1></body></html>";
        public const string ErroSemMensagem = "{\"Message\":\"An error has occurred.\"}";

        public string Api { get; }

        /// <summary>From now on the route gets this answer (by default a proxy's error page); a null route passes everything on.</summary>
        public void Responder(string rota, int status = 502, string corpo = PaginaDeErro, string tipo = "text/html") =>
            resposta = ("/api/" + rota, status, tipo, corpo);

        async Task Atender()
        {
            while (ouvinte.IsListening)
            {
                var contexto = await ouvinte.GetContextAsync();
                var (pedido, saida) = (contexto.Request, contexto.Response);
                // Only the path is compared, so any method and query on the set route gets the set
                // answer; while Rota is still null no path equals it and all requests pass on.
                if (pedido.Url.AbsolutePath == resposta.Rota)
                {
                    saida.StatusCode = resposta.Status;
                    saida.ContentType = resposta.Tipo;
                    await saida.OutputStream.WriteAsync(Encoding.UTF8.GetBytes(resposta.Corpo));
                }
                else
                {
                    // RawUrl holds the path with "/api" and the query, which are added to the
                    // server's base URL.
                    var repasse = new HttpRequestMessage(new HttpMethod(pedido.HttpMethod), servidor.Url + pedido.RawUrl);
                    if (pedido.HasEntityBody)
                        repasse.Content = new StreamContent(pedido.InputStream) { Headers = { { "Content-Type", pedido.ContentType } } };
                    var volta = await http.SendAsync(repasse);
                    saida.StatusCode = (int)volta.StatusCode;
                    saida.ContentType = volta.Content.Headers.ContentType?.ToString();
                    await saida.OutputStream.WriteAsync(await volta.Content.ReadAsByteArrayAsync());
                }
                // Close sends the answer; requests are served one at a time, since the next
                // context is only awaited after this.
                saida.Close();
            }
        }

        public void Dispose() => ouvinte.Close();
    }

    /// <summary>
    /// Both UIDs come from the answer of Usuario/Cadastro2.
    /// </summary>
    public record Medico(string UsuarioUID, string MedicoUID, string Celular, string Nome);

    /// <summary>The radiologists of the server's starting data.</summary>
    public static class Radiologistas
    {
        public const string Helena = "54381ec1-9e6a-43bf-b378-a7006309440f";
        public const string CelularExpirado = "31990010009";
    }

    /// <summary>
    /// Every test class in the App collection shares one Servidor, started before the first test
    /// and disposed after the last.
    /// </summary>
    [CollectionDefinition("App")]
    public class AppCollection : ICollectionFixture<Servidor>
    {
    }

    /// <summary>
    /// The app started on the phone stand-in against the server: each command as a person gives
    /// it, each answer the screen the phone then shows.
    /// </summary>
    public sealed class Telefone : IDisposable
    {
        readonly Servidor servidor;
        readonly Dictionary<string, string> ambiente;
        Process processo;

        /// <summary>
        /// Each phone gets its own temporary folder as DORTANEX_HOME; api lets a Desvio stand
        /// between phone and server, and offline turns the phone's network off.
        /// </summary>
        public Telefone(Servidor servidor, string api = null, bool offline = false)
        {
            this.servidor = servidor;
            Home = Path.Combine(Path.GetTempPath(), "dortanex-teste-" + Guid.NewGuid().ToString("N"));
            ambiente = new Dictionary<string, string>
            {
                ["DORTANEX_API"] = api ?? servidor.Api,
                ["DORTANEX_HOME"] = Home,
                ["DORTANEX_NETWORK"] = offline ? "off" : "on"
            };
            // Tela starts as the first screen shown after the app starts.
            Tela = Ligar();
        }

        public string Home { get; }
        public string Tela { get; private set; }

        string Ligar()
        {
            processo = Servidor.Iniciar("stubs/Phone", "Phone.dll", ambiente);
            return Ler();
        }

        /// <summary>Closes the app and starts it again on the same phone.</summary>
        public string Reiniciar(bool offline = false, string api = null)
        {
            // Home is kept, so what the app stored survives; network and API are set again, and
            // left out they go back to online and the server itself.
            Fechar();
            ambiente["DORTANEX_NETWORK"] = offline ? "off" : "on";
            ambiente["DORTANEX_API"] = api ?? servidor.Api;
            return Tela = Ligar();
        }

        public string Fazer(params string[] comandos)
        {
            foreach (var comando in comandos)
            {
                // One command per line; Tela ends as the screen after the last command.
                processo.StandardInput.WriteLine(comando);
                Tela = Ler();
            }
            return Tela;
        }

        /// <summary>Signs in an existing doctor from the start screen.</summary>
        public string Entrar(Medico medico) =>
            Fazer("tap JÁ SOU CADASTRADO | ENTRAR", "type DDD + Número = " + medico.Celular, "tap ENTRAR");

        string Ler()
        {
            var linhas = new List<string>();
            var leitura = Task.Run(() =>
            {
                string linha;
                // An empty line ends a screen; null means the phone closed its output.
                while ((linha = processo.StandardOutput.ReadLine()) != null && linha != "")
                    linhas.Add(linha);
                return linha;
            });
            // A screen must come within 60 seconds; a timeout or the end of output both throw,
            // showing the lines read so far.
            if (!leitura.Wait(TimeSpan.FromSeconds(60)) || leitura.Result == null)
                throw new InvalidOperationException("the phone stopped: " + string.Join("\n", linhas));
            return string.Join("\n", linhas);
        }

        void Fechar()
        {
            // "quit" asks the app to close; after ten seconds it is killed.
            processo.StandardInput.WriteLine("quit");
            if (!processo.WaitForExit(10000))
                processo.Kill();
        }

        public void Dispose()
        {
            Fechar();
            // The folder is deleted only after the app has closed, with all it holds.
            Directory.Delete(Home, true);
        }
    }
}
