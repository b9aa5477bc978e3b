// Stand-in for Prism.Unity.Forms (Prism's application base on the Unity container), which no
// registry reachable here serves. The container itself is the real Unity package.
using System;
using System.Collections.Generic;
using Prism.Ioc;
using Prism.Navigation;
using Prism.Services;
using Unity;
using Xamarin.Forms;

namespace Prism.Unity
{
    /// <summary>
    /// Creates the container, registers its own services, the platform's and the app's types, then
    /// calls OnInitialized.
    /// </summary>
    public abstract class PrismApplication : Application
    {
        protected IContainerProvider Container { get; }
        protected INavigationService NavigationService { get; }

        protected PrismApplication(IPlatformInitializer initializer)
        {
            var container = new UnityContainerExtension();
            Container = container;
            // Prism registers more services, such as an event aggregator and a device service, and
            // gives each page its own navigation service; here one PageNavigationService serves
            // the whole app.
            NavigationService = new PageNavigationService(container, this);
            container.RegisterInstance(typeof(IContainerProvider), container);
            container.RegisterInstance(typeof(INavigationService), NavigationService);
            container.RegisterSingleton(typeof(IPageDialogService), typeof(PageDialogService));
            initializer?.RegisterTypes(container);
            RegisterTypes(container);
            OnInitialized();
        }

        protected abstract void RegisterTypes(IContainerRegistry containerRegistry);
        protected abstract void OnInitialized();
    }

    public class UnityContainerExtension : IContainerRegistry, IContainerProvider
    {
        readonly IUnityContainer container = new UnityContainer();
        readonly Dictionary<string, (Type, Type)> pages = new Dictionary<string, (Type, Type)>();

        public void Register(Type from, Type to) => container.RegisterType(from, to);
        public void RegisterSingleton(Type from, Type to) => container.RegisterSingleton(from, to);
        public void RegisterInstance(Type type, object instance) => container.RegisterInstance(type, instance);
        public void RegisterForNavigation(Type view, Type viewModel) => pages[view.Name] = (view, viewModel);

        public object Resolve(Type type) => container.Resolve(type);

        public (Type View, Type ViewModel) GetNavigationTarget(string name) =>
            pages.TryGetValue(name, out var target) ? target : throw new ArgumentException($"Page not registered for navigation: {name}");
    }
}
