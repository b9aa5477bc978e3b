/*
 * Backs the doctor's account screen. The constructor copies name, title, workplace, specialty and
 * photo from Singletons.Usuario into bindable properties. The user can pick or take a new photo,
 * which is kept as a file name plus a Base64 string. Saving first validates the form, then sends
 * the profile fields, and uploads the photo only when its file name differs from the stored one. A
 * success message appears only after every step that ran has succeeded. A shared Busy flag
 * disables the photo, qualifications and save commands while a request is running.
 */
using Dortanex.DataServices;
using Dortanex.Helpers;
using Dortanex.Models;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Dortanex.ViewModels
{
    public class MinhaContaViewModel : BindableBase
    {
        readonly INavigationService _navigationService;
        readonly IPageDialogService _pageDialogService;
        readonly IUsuarioService _usuarioService;

        #region Properties
        bool _busy;
        public bool Busy
        {
            get => _busy;
            set
            {
                // SetProperty returns true only on a real change, so CanExecute is re-evaluated,
                // and the bound buttons refreshed, only when Busy actually flips.
                if (SetProperty(ref _busy, value))
                {
                    SelecionarFotoCommand.RaiseCanExecuteChanged();
                    QualificacoesCommand.RaiseCanExecuteChanged();
                    SalvarCommand.RaiseCanExecuteChanged();
                }
            }
        }

        ImageSource _documentoImagem;
        public ImageSource DocumentoImagem
        {
            get => _documentoImagem;
            set => SetProperty(ref _documentoImagem, value);
        }

        string _nome;
        public string Nome
        {
            get => _nome;
            set => SetProperty(ref _nome, value);
        }

        string _titulo;
        public string Titulo
        {
            get => _titulo;
            set => SetProperty(ref _titulo, value);
        }

        string _localTrabalho;
        public string LocalTrabalho
        {
            get => _localTrabalho;
            set => SetProperty(ref _localTrabalho, value);
        }

        Especialidade _especialidade;
        public Especialidade SelectedEspecialidade
        {
            get => _especialidade;
            set => SetProperty(ref _especialidade, value);
        }

        /// <summary>
        /// The selectable list, taken from the shared Singletons.Especialidades list.
        /// </summary>
        public List<Especialidade> Especialidades { get; private set; }
        #endregion

        #region Commands
        /// <summary>
        /// Each command is created on first access and can run only while Busy is false.
        /// </summary>
        DelegateCommand _selecionarFotoCommand;
        public DelegateCommand SelecionarFotoCommand =>
            _selecionarFotoCommand ?? (_selecionarFotoCommand = new DelegateCommand(async () => await SelecionarFotoCommandExecute(), () => !Busy));

        DelegateCommand _qualificacoesCommand;
        public DelegateCommand QualificacoesCommand =>
            _qualificacoesCommand ?? (_qualificacoesCommand = new DelegateCommand(async () => await QualificacoesCommandExecute(), () => !Busy));

        DelegateCommand _salvarCommand;
        public DelegateCommand SalvarCommand =>
            _salvarCommand ?? (_salvarCommand = new DelegateCommand(async () => await SalvarCommandExecute(), () => !Busy));

        DelegateCommand _sairCommand;
        public DelegateCommand SairCommand =>
            _sairCommand ?? (_sairCommand = new DelegateCommand(async () => await SairCommandExecute(), () => !Busy));
        #endregion

        #region Imagem member
        /// <summary>
        /// These hold the chosen photo between selecting it and saving; _imageBase64 stays null
        /// until a new photo is selected.
        /// </summary>
        string _imagemFileName;
        string _imageBase64;
        #endregion

        public MinhaContaViewModel(INavigationService navigationService, IPageDialogService pageDialogService, IUsuarioService usuarioService)
        {
            _navigationService = navigationService;
            _pageDialogService = pageDialogService;
            _usuarioService = usuarioService;

            // _busy already starts false, so this raises no change notification.
            Busy = false;
            Especialidades = Singletons.Especialidades;
            Nome = Singletons.Usuario.Medico.Nome;
            Titulo = Singletons.Usuario.Medico.Titulo;
            LocalTrabalho = Singletons.Usuario.Medico.LocalTrabalho;
            // The stored specialty is matched by UID against the list so the picker gets the same
            // instance; with no match the selection stays null.
            SelectedEspecialidade = Especialidades.FirstOrDefault(e => e.EspecialidadeUID == Singletons.Usuario.Medico.Especialidade.EspecialidadeUID);
            // Saving compares the value kept here with Usuario.Foto to decide whether a photo
            // upload is needed.
            _imagemFileName = Singletons.Usuario.Foto;

            var foto = Singletons.Usuario.Foto;
            if (!string.IsNullOrWhiteSpace(foto))
            {
                // A value starting with "http" is loaded as a remote URI and anything else as a
                // local file path; a string shorter than four characters cannot be checked this
                // way.
                DocumentoImagem = foto.Substring(0, 4) == "http" ? ImageSource.FromUri(new Uri(foto)) : ImageSource.FromFile(foto);
            }
            else
            {
                // With no stored photo, an image embedded in the assembly is shown instead.
                DocumentoImagem = ImageSource.FromResource("Dortanex.Images.DirectorMale.png");
            }
        }

        async Task SelecionarFotoCommandExecute()
        {
            // The MediaFile is disposed when the method ends, after its stream has been read and
            // its path used.
            using var foto = await GetFileInfoAsync();
            if (foto == null)
                return;

            var fileInfo = new FileInfo(foto.Path);
            // Only the file name, not the full path, is kept; that name is sent as the photo
            // description.
            _imagemFileName = fileInfo.Name;

            // The stream returned here applies the image's rotation before it is Base64-encoded
            // for upload.
            using (var stream = foto.GetStreamWithImageRotatedForExternalStorage())
                _imageBase64 = Base64.ConvertTo(stream);

            DocumentoImagem = ImageSource.FromFile(foto.Path);
        }

        async Task<MediaFile> GetFileInfoAsync()
        {
            // Returns the text of the chosen button; Cancelar or dismissing the sheet fall to the
            // default case.
            var action = await _pageDialogService.DisplayActionSheetAsync("Selecione:", "Cancelar", null, "Câmera", "Fotos");
            switch (action)
            {
                case "Fotos":
                    return await SelecionarCommandExecute();

                case "Câmera":
                    return await FotografarCommandExecute();

                // A null result makes SelecionarFotoCommandExecute return without changing
                // anything.
                default: return null;
            }
        }

        async Task<MediaFile> SelecionarCommandExecute()
        {
            // The media plugin is initialized before its support flags are read.
            await CrossMedia.Current.Initialize();

            if (!CrossMedia.Current.IsPickPhotoSupported)
            {
                return null;
            }

            try
            {
                // The picked image is limited to 1500 pixels on its longest side and recompressed
                // at quality 30 to keep the upload small.
                return await CrossMedia.Current.PickPhotoAsync(new PickMediaOptions
                {
                    MaxWidthHeight = 1500,
                    CompressionQuality = 30,
                });
            }
            catch (Exception)
            {
                // A failure while picking shows an alert and then falls through to return null.
                await _pageDialogService.DisplayAlertAsync("Minha Conta", "Não foi possível acessar essa imagem", "Ok");
            }

            return null;
        }


        async Task<MediaFile> FotografarCommandExecute()
        {
            // Returns null silently when no camera can be used, so the caller just does nothing.
            if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
            {
                return null;
            }

            // The photo is saved under a fixed folder and name, in the plugin's small size.
            return await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions
            {
                Directory = "Dortanex",
                Name = "documento.jpg",
                PhotoSize = PhotoSize.Small
            });
        }

        async Task QualificacoesCommandExecute()
        {
            await _navigationService.NavigateAsync("QualificacoesAcademicasPage");
        }

        async Task SalvarCommandExecute()
        {
            // VerificaDados returns an empty string when the form is valid; otherwise it returns
            // the text to show.
            var message = VerificaDados();

            if (!string.IsNullOrWhiteSpace(message))
            {
                await _pageDialogService.DisplayAlertAsync("Minha Conta", message, "Ok");
                return;
            }

            bool success = await Enviar();
            if (!success)
            {
                return;
            }

            // A newly selected photo always sets a file name, and that name is compared with the
            // stored Foto value; if they match, no upload happens.
            if (_imagemFileName != Singletons.Usuario.Foto)
            {
                success = await EnviarFoto();

                if (!success)
                    return;
            }

            await _pageDialogService.DisplayAlertAsync("Minha Conta", "Dados atualizados com sucesso.", "Ok");
        }

        async Task SairCommandExecute()
        {
            // Clearing the stored user and then navigating to an absolute URI, which starts with
            // "/", replaces the whole navigation stack with the registration page.
            Settings.User = string.Empty;

            await _navigationService.NavigateAsync("/NavigationPage/CadastroPage");
        }

        async Task<bool> Enviar()
        {
            // Busy stays true during the request; it is reset afterwards whether or not the
            // request succeeds.
            Busy = true;
            var dic = new Dictionary<string, string>();
            dic.Add("MedicoUID", Singletons.Usuario.Medico.MedicoUID);
            // _especialidade is known to be non-null here because VerificaDados rejects a missing
            // specialty.
            dic.Add("EspecialidadeUID", _especialidade.EspecialidadeUID);
            dic.Add("NomeMedico", _nome);
            // Title and workplace are sent trimmed, but the shared user object below receives the
            // untrimmed values.
            dic.Add("Titulo", _titulo?.Trim());
            dic.Add("LocalTrabalho", _localTrabalho?.Trim());

            var response = await MedicosService.AtualizarDados(dic);
            Busy = false;

            // An empty or whitespace response means success; any other text is an error message
            // from the service.
            if (string.IsNullOrWhiteSpace(response))
            {
                // The shared user is updated only after the server accepts the change, so a failed
                // save leaves it as it was.
                Singletons.Usuario.Medico.Nome = _nome;
                Singletons.Usuario.Medico.Titulo = _titulo;
                Singletons.Usuario.Medico.LocalTrabalho = _localTrabalho;
                Singletons.Usuario.Medico.Especialidade = _especialidade;
                return true;
            }
            else
            {
                await _pageDialogService.DisplayAlertAsync("Minha Conta", response, "Ok");
                return false;
            }
        }

        async Task<bool> EnviarFoto()
        {
            // Sends the user id, the file name and the Base64 image prepared in
            // SelecionarFotoCommandExecute.
            Busy = true;
            var dic = new Dictionary<string, string>();
            dic.Add("UsuarioUID", Singletons.Usuario.UsuarioUID);
            dic.Add("FotoPerfilDescricao", _imagemFileName);
            dic.Add("FotoPerfiBase64", _imageBase64);
            var response = await _usuarioService.AtualizarFotoPerfil(dic);
            Busy = false;

            // Uses the same convention as Enviar: an empty response is success, and any other text
            // is shown as an error.
            if (string.IsNullOrWhiteSpace(response))
            {
                return true;
            }
            else
            {
                await _pageDialogService.DisplayAlertAsync("Minha Conta", response, "Ok");
                return false;
            }
        }

        string VerificaDados()
        {
            if (string.IsNullOrWhiteSpace(_nome))
            {
                return "É obrigatório informar o nome";
            }

            // Removes the digits 0 to 9 and trims; for example, "Ana 2" becomes "Ana". The cleaned
            // value goes through Nome, so the screen shows it.
            Nome = new string(_nome.Where(c => c < '0' || c > '9').ToArray()).Trim();
            // Checked again because a name made only of digits, such as "123", is empty after
            // stripping.
            if (string.IsNullOrWhiteSpace(_nome))
            {
                return "É obrigatório informar o nome";
            }

            if (_especialidade == null)
            {
                return "É obrigatório selecionar uma especialidade";
            }

            return string.Empty;
        }
    }
}
