/*
 * Base view model that stores the Prism navigation service and a bindable Title, with empty
 * virtual navigation and Destroy hooks that subclasses may override.
 */
using Prism.Mvvm;
using Prism.Navigation;

namespace Dortanex.ViewModels
{
    public class ViewModelBase : BindableBase, INavigationAware, IDestructible
    {
        protected INavigationService NavigationService { get; private set; }

        private string _title;

        public string Title
        {
            get { return _title; }
            set { SetProperty(ref _title, value); }
        }

        public ViewModelBase(INavigationService navigationService)
        {
            // The setter is private, so the service is fixed by the constructor and subclasses can
            // only read it.
            NavigationService = navigationService;
        }

        public virtual void OnNavigatedFrom(NavigationParameters parameters)
        {
        }

        public virtual void OnNavigatedTo(NavigationParameters parameters)
        {
        }

        public virtual void OnNavigatingTo(NavigationParameters parameters)
        {
        }

        public virtual void Destroy()
        {
        }
    }
}
