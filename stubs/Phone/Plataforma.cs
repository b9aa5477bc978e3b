// Stand-in for the phone's Xamarin.Forms platform: its main thread, timers and platform services.
// The app's work and its awaits run on one main thread, as on a phone; the loop also knows when the
// app is idle (nothing queued, no async work of the app under way).
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Dortanex.Phone
{
    public class LacoPrincipal : SynchronizationContext
    {
        readonly BlockingCollection<Action> fila = new BlockingCollection<Action>();
        Thread thread;
        int operacoes;
        volatile bool executando;

        /// <summary>Runs after each piece of work, on the main thread.</summary>
        public Action DepoisDeCadaTrabalho { get; set; }

        public bool NaThreadPrincipal => Thread.CurrentThread == thread;

        /// <summary>Async work of the app still under way (async void methods not yet finished).</summary>
        public int Operacoes => Volatile.Read(ref operacoes);

        public bool Parado => fila.Count == 0 && !executando;

        public override void Post(SendOrPostCallback d, object state) => fila.Add(() => d(state));

        public override void Send(SendOrPostCallback d, object state)
        {
            if (NaThreadPrincipal)
                d(state);
            else
                Executar(() => d(state)).Wait();
        }

        public override void OperationStarted() => Interlocked.Increment(ref operacoes);
        public override void OperationCompleted() => Interlocked.Decrement(ref operacoes);
        public override SynchronizationContext CreateCopy() => this;

        public Task<T> Executar<T>(Func<T> trabalho)
        {
            var resultado = new TaskCompletionSource<T>();
            fila.Add(() => resultado.SetResult(trabalho()));
            return resultado.Task;
        }

        public Task Executar(Action trabalho) => Executar(() => { trabalho(); return true; });

        /// <summary>Turns the calling thread into the main thread; an exception that escapes the app ends the program.</summary>
        public void Rodar()
        {
            thread = Thread.CurrentThread;
            SetSynchronizationContext(this);
            foreach (var trabalho in fila.GetConsumingEnumerable())
            {
                executando = true;
                try
                {
                    trabalho();
                    DepoisDeCadaTrabalho?.Invoke();
                }
                catch (Exception e)
                {
                    Console.WriteLine($"crash: {e.GetType().Name}: {e.Message}");
                    Console.Error.WriteLine(e);
                    Environment.Exit(1);
                }
                executando = false;
            }
        }
    }

    public class Plataforma : IPlatformServices, ISystemResourcesProvider
    {
        readonly LacoPrincipal laco;
        readonly string pasta;

        public Plataforma(LacoPrincipal laco, string pasta)
        {
            this.laco = laco;
            this.pasta = pasta;
        }

        public bool IsInvokeRequired => !laco.NaThreadPrincipal;
        public string RuntimePlatform => Device.Android;
        /// <summary>
        /// The theme is fixed at Light in this stub, whereas on a phone it follows the system's
        /// light or dark setting.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action) => laco.Post(_ => action(), null);

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => laco.Post(__ =>
            {
                if (!callback())
                    timer.Dispose();
            }, null), null, interval, interval);
        }

        public Ticker CreateTicker() => new Relogio(laco);
        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
        public string GetHash(string input) => GetMD5Hash(input);
        public string GetMD5Hash(string input) => string.Concat(MD5.HashData(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) =>
            size switch { NamedSize.Micro => 10, NamedSize.Small => 12, NamedSize.Medium => 17, NamedSize.Large => 22, _ => 14 };

        public Color GetNamedColor(string name) => Color.Default;
        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => new HttpClient().GetStreamAsync(uri, cancellationToken);
        public IIsolatedStorageFile GetUserStoreForApplication() => new Armazenamento(Path.Combine(pasta, "cache"));
        /// <summary>
        /// Opening a link does nothing in this stub, whereas on a phone the URI is handed to the
        /// system to open.
        /// </summary>
        public void OpenUriAction(Uri uri) { }
        public void QuitApplication() => Environment.Exit(0);
        /// <summary>
        /// Every view measures 100 by 20 in this stub, whatever its content or constraints, whereas
        /// the platform measures the native view.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(100, 20));

        /// <summary>
        /// An empty dictionary in this stub, so the Device.Styles keys find nothing, whereas the
        /// Android provider fills them with its text styles.
        /// </summary>
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();

        /// <summary>The app's private storage, a folder in the phone's storage folder.</summary>
        class Armazenamento : IIsolatedStorageFile
        {
            readonly string pasta;

            public Armazenamento(string pasta)
            {
                this.pasta = pasta;
            }

            string Caminho(string path) => Path.Combine(pasta, path);

            public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(Caminho(path)));
            public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Caminho(path)));
            public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Caminho(path)));
            public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult((DateTimeOffset)File.GetLastWriteTime(Caminho(path)));
            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => OpenFileAsync(path, mode, access, FileShare.Read);
            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) => Task.FromResult((Stream)new FileStream(Caminho(path), mode, access, share));
        }

        class Relogio : Ticker
        {
            readonly LacoPrincipal laco;
            Timer timer;

            public Relogio(LacoPrincipal laco)
            {
                this.laco = laco;
            }

            protected override void EnableTimer() => timer = new Timer(_ => laco.Post(__ => SendSignals(), null), null, 0, 16);
            protected override void DisableTimer() => timer?.Dispose();
        }
    }
}
