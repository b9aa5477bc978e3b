/*
 * XAML markup extension that loads an image embedded as a resource in this assembly, taking the
 * resource name from its content property Source.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Dortanex.Helpers
{
    [ContentProperty(nameof(Source))]
    public class ImageResourceExtension: IMarkupExtension {

        public string Source { set; get; }
        public object ProvideValue (IServiceProvider serviceProvider){
            // Without a Source, the extension yields null and the image stays empty.
            if (Source == null) {
                return null;
            }

            return ImageSource.FromResource (Source, typeof(ImageResourceExtension).Assembly);
        }

    }
}
