/*
 * Code-behind for a message list page. It takes its view model from the binding context and
 * subscribes to the messages service's sent-message event. On appearing it also gives the view
 * model a callback that scrolls to the newest message. When the event fires, a non-blank string
 * sender only stops the busy indicator. Otherwise the last list item is completed, scrolled into
 * view and copied into the channel's last-message fields in Realm. OnAppearing reads vm without a
 * null check, so the binding context must be set before the page appears.
 */
using System;
using System.Linq;
using Dortanex.Converters;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Dortanex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MensagensPage : ContentPage
    {
        public MensagensPage()
        {
            InitializeComponent();
            // Setting the selection back to null means a tapped message never stays highlighted.
            MensagensListView.ItemSelected += (sender, e) => { MensagensListView.SelectedItem = null; };
        }

        Dortanex.ViewModels.MensagensViewModel vm;
        public bool CancelsTouchesInView = true;

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // OnDisappearing unsubscribes, so coming back from another page subscribes again;
            // removing first keeps a single handler.
            vm.MessagesService.SentMessageReceived -= MessagesService_SentMessageReceived;
            vm.MessagesService.SentMessageReceived += MessagesService_SentMessageReceived;
            this.vm.RefreshScrollDown = () =>
            {
                // Without this guard an empty list would give index -1.
                if (vm.Mensagens.Count > 0)
                {
                    // Dispatching to the main thread lets the view model call the callback from
                    // any thread.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        MensagensListView.ScrollTo(vm.Mensagens[vm.Mensagens.Count - 1], ScrollToPosition.End, false);
                    });
                }
            };
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            if (vm != null && vm.MessagesService != null)
            {
                // Pairs with the subscriptions in Handle_BindingContextChanged and OnAppearing so
                // a hidden page stops handling send confirmations.
                vm.MessagesService.SentMessageReceived -= MessagesService_SentMessageReceived;
            }
        }

        private void Handle_BindingContextChanged(object sender, EventArgs e)
        {
            vm = this.BindingContext as Dortanex.ViewModels.MensagensViewModel;
            if (vm == null)
            {
                return;
            }
            vm.MessagesService.SentMessageReceived += MessagesService_SentMessageReceived;
        }

        private void MessagesService_SentMessageReceived(object sender, EventArgs e)
        {
            // A sender that is a non-blank string only ends the spinner and leaves the messages
            // untouched.
            if (!string.IsNullOrWhiteSpace(sender as string))
            {
                this.busyIndicator.IsRunning = false;
                busyIndicator.IsVisible = false;
                return;
            }
            // The ?? true makes a null ItemsSource return here, just like an empty one.
            if (!(MensagensListView.ItemsSource?.OfType<object>())?.Any() ?? true)
            {
                return;
            }
            if ((MensagensListView.ItemsSource?.OfType<object>()).Last() is Models.Mensagem mensagem)
            {
                // One-to-one channels drop the sender name.
                if (!vm.Canal.IsGrupo)
                {
                    mensagem.RemetenteNome = string.Empty;
                }
                mensagem.CanalUID = vm.Canal.CanalUID;
                mensagem.Texto = mensagem.Texto.Trim();
                this.MensagensListView.ScrollTo(mensagem, ScrollToPosition.MakeVisible, true);
                // The database is recreated instead of migrated when the schema changes, and the
                // instance is disposed when the method ends.
                using var realm = Realms.Realm.GetInstance(new Realms.RealmConfiguration { ShouldDeleteIfMigrationNeeded = true });
                realm.Write(() =>
                {
                    vm.Canal.UltimaMensagemTexto = mensagem.Texto;
                    vm.Canal.UltimaMensagemHorario = mensagem.Horario;
                    vm.Canal.Horario = mensagem.HorarioFormatado;
                });
            }
            // This is also reached when the last item is not a Mensagem.
            busyIndicator.IsRunning = false;
            busyIndicator.IsVisible = false;
        }
    }
}
