/*
 * Shows one image given by a "url" navigation parameter. Values starting with "http" load from the
 * web; any other value loads from a local file.
 */
using System;

using Prism.Mvvm;
using Prism.Navigation;

using Xamarin.Forms;

namespace Dortanex.ViewModels
{
	public class ImageViewModel : BindableBase, INavigationAware
    {
        private ImageSource documentoImagem;
        public ImageSource DocumentoImagem
        {
            get => documentoImagem;
            set => SetProperty(ref documentoImagem, value);
        }

        void INavigatedAware.OnNavigatedFrom(NavigationParameters parameters)
        {
        }

        void INavigatedAware.OnNavigatedTo(NavigationParameters parameters)
        {
            // Read on every navigation to the page. An empty or whitespace value keeps the
            // previous image.
            var url = parameters["url"].ToString();

            if (string.IsNullOrWhiteSpace(url))
                return;

            if (url.Substring(0, 4) == "http")
            {
                int index = url.IndexOf(@"_p", StringComparison.CurrentCulture);
                if (index != -1)
                {
                    url = url.Remove(index, 2);
                }

                DocumentoImagem = ImageSource.FromUri(new Uri(url));
            }
            else
                DocumentoImagem = ImageSource.FromFile(url);
        }

        void INavigatingAware.OnNavigatingTo(NavigationParameters parameters)
        {
        }
    }
}
