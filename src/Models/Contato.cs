/*
 * Bindable contact record; each setter goes through SetProperty, which stores the value and raises
 * PropertyChanged only when the new value differs from the old one.
 */
using Prism.Mvvm;
using Xamarin.Forms;

namespace Dortanex.Models
{
    public class Contato : BindableBase
    {
        private string _id;
        public string ID
        {
            get => _id;
            set => SetProperty(ref _id, value);
        }

        private string _nome;
        public string Nome
        {
            get => _nome;
            set => SetProperty(ref _nome, value);
        }

        private string _tipo;
        public string Tipo
        {
            get => _tipo;
            set => SetProperty(ref _tipo, value);
        }

        private string _informacao;
        public string Informacao
        {
            get => _informacao;
            set => SetProperty(ref _informacao, value);
        }

        private string _fotoURL;
        public string FotoURL
        {
            get => _fotoURL;
            set => SetProperty(ref _fotoURL, value);
        }

        /// <summary>
        /// Holds a ready-made image for binding, next to the FotoURL string it may have been built
        /// from.
        /// </summary>
        private ImageSource _foto;
        public ImageSource Foto
        {
            get => _foto;
            set => SetProperty(ref _foto, value);
        }
    }
}
