/*
 * Passes the navigation service to its base class and sets the page title.
 */
using Prism.Navigation;

namespace Dortanex.ViewModels
{
    public class MainPageViewModel : ViewModelBase
    {
        public MainPageViewModel(INavigationService navigationService)
            : base(navigationService)
        {
            Title = "Main Page";
        }
    }
}
