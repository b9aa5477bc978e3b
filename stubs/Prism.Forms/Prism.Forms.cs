// Stand-in for Prism.Forms (Prism's MVVM base, commands, navigation, page dialogs and behaviors for
// Xamarin.Forms), which no registry reachable here serves. Written from the app's callers, with only
// what they use; navigation and dialogs go through Xamarin.Forms itself.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using Prism.Ioc;
using Prism.Navigation;
using Xamarin.Forms;

namespace Prism
{
    /// <summary>Lets the platform project register its own services.</summary>
    public interface IPlatformInitializer
    {
        void RegisterTypes(IContainerRegistry containerRegistry);
    }
}

namespace Prism.Ioc
{
    public interface IContainerRegistry
    {
        void Register(Type from, Type to);
        void RegisterSingleton(Type from, Type to);
        void RegisterInstance(Type type, object instance);
        /// <summary>The page is found by its class name; viewModel may be null.</summary>
        void RegisterForNavigation(Type view, Type viewModel);
    }

    public interface IContainerProvider
    {
        object Resolve(Type type);
        (Type View, Type ViewModel) GetNavigationTarget(string name);
    }

    public static class ContainerExtensions
    {
        public static T Resolve<T>(this IContainerProvider container) => (T)container.Resolve(typeof(T));
        public static void Register<TFrom, TTo>(this IContainerRegistry registry) where TTo : TFrom => registry.Register(typeof(TFrom), typeof(TTo));
        public static void RegisterSingleton<TFrom, TTo>(this IContainerRegistry registry) where TTo : TFrom => registry.RegisterSingleton(typeof(TFrom), typeof(TTo));
        public static void RegisterInstance<T>(this IContainerRegistry registry, T instance) => registry.RegisterInstance(typeof(T), instance);
        public static void RegisterForNavigation<TView>(this IContainerRegistry registry) where TView : Page => registry.RegisterForNavigation(typeof(TView), null);
        public static void RegisterForNavigation<TView, TViewModel>(this IContainerRegistry registry) where TView : Page => registry.RegisterForNavigation(typeof(TView), typeof(TViewModel));
    }
}

namespace Prism.Mvvm
{
    public abstract class BindableBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>Returns whether the value changed; only then is PropertyChanged raised.</summary>
        protected virtual bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(storage, value))
                return false;

            storage = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            return true;
        }
    }
}

namespace Prism.Commands
{
    public abstract class DelegateCommandBase : ICommand
    {
        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// Raises the event at once on the calling thread, whereas Prism's DelegateCommandBase
        /// posts it to the synchronization context captured when the command was made.
        /// </summary>
        public void RaiseCanExecuteChanged() => CanExecuteChanged?.Invoke(this, EventArgs.Empty);

        protected abstract bool CanExecuteWith(object parameter);
        protected abstract void ExecuteWith(object parameter);

        bool ICommand.CanExecute(object parameter) => CanExecuteWith(parameter);
        void ICommand.Execute(object parameter) => ExecuteWith(parameter);
    }

    public class DelegateCommand : DelegateCommandBase
    {
        readonly Action executeMethod;
        readonly Func<bool> canExecuteMethod;

        public DelegateCommand(Action executeMethod, Func<bool> canExecuteMethod = null)
        {
            this.executeMethod = executeMethod;
            // A null canExecuteMethod here means always executable, and a null executeMethod is
            // not checked; Prism's two-argument constructor throws ArgumentNullException for
            // either.
            this.canExecuteMethod = canExecuteMethod ?? (() => true);
        }

        public void Execute() => executeMethod();
        public bool CanExecute() => canExecuteMethod();

        protected override bool CanExecuteWith(object parameter) => CanExecute();
        protected override void ExecuteWith(object parameter) => Execute();
    }

    public class DelegateCommand<T> : DelegateCommandBase
    {
        readonly Action<T> executeMethod;
        readonly Func<T, bool> canExecuteMethod;

        public DelegateCommand(Action<T> executeMethod, Func<T, bool> canExecuteMethod = null)
        {
            this.executeMethod = executeMethod;
            // Nulls are not rejected here and any T is accepted, whereas Prism's
            // DelegateCommand<T> throws for a null delegate and rejects a non-nullable value type
            // for T.
            this.canExecuteMethod = canExecuteMethod ?? (_ => true);
        }

        public void Execute(T parameter) => executeMethod(parameter);
        public bool CanExecute(T parameter) => canExecuteMethod(parameter);

        protected override bool CanExecuteWith(object parameter) => CanExecute((T)parameter);
        protected override void ExecuteWith(object parameter) => Execute((T)parameter);
    }
}

namespace Prism.Navigation
{
    public enum NavigationMode
    {
        Back,
        New
    }

    public interface INavigatedAware
    {
        void OnNavigatedFrom(NavigationParameters parameters);
        void OnNavigatedTo(NavigationParameters parameters);
    }

    public interface INavigatingAware
    {
        void OnNavigatingTo(NavigationParameters parameters);
    }

    public interface INavigationAware : INavigatedAware, INavigatingAware
    {
    }

    public interface IDestructible
    {
        void Destroy();
    }

    /// <summary>The caller's keys, in order; the navigation mode is kept apart and not counted.</summary>
    public class NavigationParameters : IEnumerable<KeyValuePair<string, object>>
    {
        readonly List<KeyValuePair<string, object>> entries = new List<KeyValuePair<string, object>>();

        internal NavigationMode Mode { get; set; } = NavigationMode.New;

        public void Add(string key, object value) => entries.Add(new KeyValuePair<string, object>(key, value));

        public object this[string key] => entries.FirstOrDefault(e => e.Key == key).Value;

        public int Count => entries.Count;

        public NavigationMode GetNavigationMode() => Mode;

        public IEnumerator<KeyValuePair<string, object>> GetEnumerator() => entries.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public interface INavigationService
    {
        Task NavigateAsync(string name, NavigationParameters parameters = null, bool? useModalNavigation = null, bool animated = true);
        Task<bool> GoBackAsync(NavigationParameters parameters = null);
    }

    /// <summary>
    /// Navigates the application's MainPage. "/A/B" replaces the whole stack (A a NavigationPage
    /// holding B and the rest); "B" pushes onto the current NavigationPage, or becomes MainPage when
    /// there is none yet. A NavigationPage's own back (the platform's or GoBackAsync) tells the page
    /// underneath with NavigationMode.Back.
    /// </summary>
    public class PageNavigationService : INavigationService
    {
        readonly IContainerProvider container;
        readonly Application application;

        public PageNavigationService(IContainerProvider container, Application application)
        {
            this.container = container;
            this.application = application;
        }

        /// <summary>
        /// useModalNavigation is ignored, so each page is pushed or set as MainPage; Prism can push
        /// modally instead.
        /// </summary>
        public async Task NavigateAsync(string name, NavigationParameters parameters = null, bool? useModalNavigation = null, bool animated = true)
        {
            parameters = parameters ?? new NavigationParameters();
            var left = TopPage(application.MainPage);
            var pages = name.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries).Select(CreatePage).ToList();

            foreach (var page in pages)
                Tell<INavigatingAware>(page, vm => vm.OnNavigatingTo(parameters));

            if (name.StartsWith("/") || application.MainPage == null)
            {
                var old = application.MainPage;
                var root = pages[0];
                foreach (var page in pages.Skip(1))
                    await ((NavigationPage)root).PushAsync(page, false);
                application.MainPage = root;
                foreach (var page in PagesOf(old))
                    Tell<IDestructible>(page, vm => vm.Destroy());
            }
            else
            {
                var navigation = (NavigationPage)application.MainPage;
                foreach (var page in pages)
                    await navigation.PushAsync(page, animated);
            }

            if (left != null)
                Tell<INavigatedAware>(left, vm => vm.OnNavigatedFrom(parameters));
            foreach (var page in pages)
                Tell<INavigatedAware>(page, vm => vm.OnNavigatedTo(parameters));
        }

        /// <summary>
        /// The parameters argument is ignored: the revealed page gets a fresh NavigationParameters
        /// holding only the Back mode, through the Popped handler set in CreatePage, whereas Prism
        /// hands the caller's parameters to it.
        /// </summary>
        public async Task<bool> GoBackAsync(NavigationParameters parameters = null)
        {
            if (!(application.MainPage is NavigationPage navigation) || navigation.StackDepth < 2)
                return false;

            await navigation.PopAsync();
            return true;
        }

        Page CreatePage(string name)
        {
            var (view, viewModel) = container.GetNavigationTarget(name);
            // The page needs a public parameterless constructor and, with no view model
            // registered, keeps a null BindingContext; Prism resolves pages from the container and
            // can wire a view model by naming convention.
            var page = (Page)Activator.CreateInstance(view);
            if (viewModel != null)
                page.BindingContext = container.Resolve(viewModel);
            if (page is NavigationPage navigation)
                navigation.Popped += (s, e) => Returned(e.Page, navigation.CurrentPage);
            return page;
        }

        static void Returned(Page popped, Page revealed)
        {
            var parameters = new NavigationParameters { Mode = NavigationMode.Back };
            Tell<INavigatedAware>(popped, vm => vm.OnNavigatedFrom(parameters));
            Tell<INavigatedAware>(revealed, vm => vm.OnNavigatedTo(parameters));
            Tell<IDestructible>(popped, vm => vm.Destroy());
        }

        static Page TopPage(Page page) => page is NavigationPage navigation ? navigation.CurrentPage : page;

        static IEnumerable<Page> PagesOf(Page page) =>
            page is NavigationPage navigation ? navigation.Navigation.NavigationStack : page != null ? new[] { page } : new Page[0];

        static void Tell<T>(Page page, Action<T> action)
        {
            if (page?.BindingContext is T viewModel)
                action(viewModel);
        }
    }
}

namespace Prism.Services
{
    public interface IPageDialogService
    {
        Task DisplayAlertAsync(string title, string message, string cancelButton);
        Task<string> DisplayActionSheetAsync(string title, string cancelButton, string destroyButton, params string[] otherButtons);
    }

    /// <summary>Shows the dialogs through the MainPage, so the platform that hosts Xamarin.Forms shows them.</summary>
    public class PageDialogService : IPageDialogService
    {
        public Task DisplayAlertAsync(string title, string message, string cancelButton) =>
            Application.Current.MainPage.DisplayAlert(title, message, cancelButton);

        public Task<string> DisplayActionSheetAsync(string title, string cancelButton, string destroyButton, params string[] otherButtons) =>
            Application.Current.MainPage.DisplayActionSheet(title, cancelButton, destroyButton, otherButtons);
    }
}

namespace Prism.Behaviors
{
    /// <summary>
    /// Runs Command when the element raises EventName, with the converted event args, the named
    /// property of the event args, or nothing. Its binding context follows the element's.
    /// </summary>
    public class EventToCommandBehavior : Behavior<VisualElement>
    {
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(EventToCommandBehavior));
        public static readonly BindableProperty EventArgsConverterProperty = BindableProperty.Create(nameof(EventArgsConverter), typeof(IValueConverter), typeof(EventToCommandBehavior));

        public string EventName { get; set; }
        public string EventArgsParameterPath { get; set; }

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        public IValueConverter EventArgsConverter
        {
            get => (IValueConverter)GetValue(EventArgsConverterProperty);
            set => SetValue(EventArgsConverterProperty, value);
        }

        BindableObject element;
        EventInfo eventInfo;
        Delegate handler;

        protected override void OnAttachedTo(VisualElement bindable)
        {
            base.OnAttachedTo(bindable);
            element = bindable;
            BindingContext = bindable.BindingContext;
            bindable.BindingContextChanged += FollowBindingContext;
            // An EventName the element lacks gives a null event and a NullReferenceException on
            // the next line, where Prism's behavior throws an ArgumentException naming the event.
            eventInfo = bindable.GetType().GetRuntimeEvent(EventName);
            handler = Delegate.CreateDelegate(eventInfo.EventHandlerType, this, typeof(EventToCommandBehavior).GetMethod(nameof(OnEvent), BindingFlags.NonPublic | BindingFlags.Instance));
            eventInfo.AddEventHandler(bindable, handler);
        }

        protected override void OnDetachingFrom(VisualElement bindable)
        {
            eventInfo.RemoveEventHandler(bindable, handler);
            bindable.BindingContextChanged -= FollowBindingContext;
            base.OnDetachingFrom(bindable);
        }

        void FollowBindingContext(object sender, EventArgs e) => BindingContext = element.BindingContext;

        void OnEvent(object sender, EventArgs eventArgs)
        {
            // Prism's behavior also has a CommandParameter used ahead of the converter and the
            // path; here there is none, and the converter always gets a null converter parameter.
            object parameter = null;
            if (EventArgsConverter != null)
                parameter = EventArgsConverter.Convert(eventArgs, typeof(object), null, CultureInfo.CurrentUICulture);
            else if (!string.IsNullOrEmpty(EventArgsParameterPath))
                parameter = EventArgsParameterPath.Split('.').Aggregate((object)eventArgs, (value, property) => value?.GetType().GetRuntimeProperty(property)?.GetValue(value));

            if (Command != null && Command.CanExecute(parameter))
                Command.Execute(parameter);
        }
    }
}
