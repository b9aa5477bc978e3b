/*
 * Lets the user pick or photograph the front and back of a document, then uploads both together.
 * Each selection goes through the action sheet in GetFileInfoAsync and keeps the file name and the
 * Base64 content of the image. It also swaps the placeholder preview for the chosen file. Sending
 * checks that both file names are set and builds a nested dictionary payload with the doctor's id.
 * On an empty response it updates the user status, navigates away and calls AtualizaTokenFirebase.
 * Busy disables the send and proceed commands while an upload runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

using Dortanex.Helpers;
using Dortanex.DataServices;
using Dortanex.Models;

using Xamarin.Forms;

using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;

using Plugin.Media;
using Plugin.Media.Abstractions;

namespace Dortanex.ViewModels
{
    public class DocumentosEnvioViewModel : BindableBase
    {
        private readonly INavigationService navigationService;
        private readonly IPageDialogService pageDialogService;

        private readonly IDocumentosService documentosService;
        private readonly IUsuarioService usuarioService;
        private readonly IFileHelper fileHelper;

        /// <summary>
        /// The file names act as the "image chosen" flags: VerificaDados checks only these, not the
        /// Base64 fields.
        /// </summary>
        private string imagemFrenteFileName;
        private string imagemVersoFileName;

        private string imageFrenteBase64;
        private string imageVersoBase64;

        private bool busy;
        private ImageSource documentoImagemFrente;
        private ImageSource documentoImagemVerso;

        private DelegateCommand selecionarFrenteCommand;
        public DelegateCommand SelecionarFrenteCommand
        {
            // Created lazily on first access and then cached; it has no CanExecute, so it stays
            // usable while Busy.
            get => selecionarFrenteCommand ?? (selecionarFrenteCommand = new DelegateCommand(async () => await SelecionarFrenteCommandExecute()));
        }

        private DelegateCommand selecionarVersoCommand;
        public DelegateCommand SelecionarVersoCommand
        {
            get => selecionarVersoCommand ?? (selecionarVersoCommand = new DelegateCommand(async () => await SelecionarVersoCommandExecute()));
        }

        private DelegateCommand enviarCommand;
        public DelegateCommand EnviarCommand
        {
            // Runs only while Busy is false; the Busy setter raises CanExecuteChanged so the
            // button re-enables after the upload.
            get => enviarCommand ?? (enviarCommand = new DelegateCommand(async () => await EnviarCommandExecute(), () => !Busy));
        }

        private DelegateCommand prosseguirCommand;
        public DelegateCommand ProsseguirCommand
        {
            get => prosseguirCommand ?? (prosseguirCommand = new DelegateCommand(async () => await ProsseguirCommandExecute(), () => !Busy));
        }

        public DocumentosEnvioViewModel(INavigationService navigationService, IPageDialogService pageDialogService, IDocumentosService documentosService, IUsuarioService usuarioService, IFileHelper fileHelper)
        {
            this.navigationService = navigationService;
            this.pageDialogService = pageDialogService;

            this.documentosService = documentosService;
            this.usuarioService = usuarioService;
            this.fileHelper = fileHelper;

            // Set through the property, but busy is already false, so SetProperty returns false
            // and no CanExecuteChanged is raised here.
            Busy = false;

            // Embedded placeholder images, shown until the user selects a real picture.
            DocumentoImagemFrente = ImageSource.FromResource("Dortanex.Images.card-front.png");
            DocumentoImagemVerso = ImageSource.FromResource("Dortanex.Images.card-back.png");
        }

        private async Task SelecionarFrenteCommandExecute()
        {
            // Disposed when the method ends, after the stream has been read and the path captured
            // for the preview.
            using var file = await GetFileInfoAsync();

            // Null covers a cancelled action sheet, an unsupported picker or camera, and a null
            // result from the media plugin; any earlier selection is kept.
            if (file == null)
                return;

            var info = new FileInfo(file.Path);
            // Only the last segment of the path is kept, e.g. "/storage/x/documento.jpg" gives
            // "documento.jpg".
            imagemFrenteFileName = info.Name;
            // The rotated stream is encoded, so the uploaded bytes follow the photo's orientation
            // metadata rather than the raw pixel layout.
            using (var stream = file.GetStreamWithImageRotatedForExternalStorage())
                imageFrenteBase64 = Base64.ConvertTo(stream);
            // The preview reads from the local path, separately from the Base64 copy.
            DocumentoImagemFrente = ImageSource.FromFile(file.Path);
        }

        /// <summary>
        /// Same as the front handler, but it writes to the back-side fields and preview.
        /// </summary>
        private async Task SelecionarVersoCommandExecute()
        {
            using var file = await GetFileInfoAsync();

            if (file == null)
                return;

            var info = new FileInfo(file.Path);
            imagemVersoFileName = info.Name;
            using (var stream = file.GetStreamWithImageRotatedForExternalStorage())
                imageVersoBase64 = Base64.ConvertTo(stream);
            DocumentoImagemVerso = ImageSource.FromFile(file.Path);
        }

        private async Task<MediaFile> GetFileInfoAsync()
        {
            // Returns the label of the tapped button; "Cancelar" matches no case in the switch, so
            // it falls through to null.
            var response = await pageDialogService.DisplayActionSheetAsync("Selecione:", "Cancelar", null, new string[] { "Câmera", "Fotos" });

            switch (response)
            {
                case "Fotos":
                    return await SelecionarCommandExecute();
                case "Câmera":
                    return await FotografarCommandExecute();
            }
            return null;
        }

        private async Task<MediaFile> SelecionarCommandExecute()
        {
            // Initialize is awaited before the capability check here; the camera path checks its
            // capabilities without it.
            await CrossMedia.Current.Initialize();

            if (!CrossMedia.Current.IsPickPhotoSupported)
                return null;               

            // Gallery images are scaled to at most 1500 px on the longest side and recompressed at
            // quality 30, which keeps the Base64 payload small.
            return await CrossMedia.Current.PickPhotoAsync(new PickMediaOptions { MaxWidthHeight = 1500, CompressionQuality = 30 });
        }

        private async Task<MediaFile> FotografarCommandExecute()
        {
            if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
                return null;

            // The photo is saved in a "Dortanex" folder with a fixed name, at the plugin's small
            // size setting.
            return await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions
            {
                Directory = "Dortanex",
                Name = "documento.jpg",
                PhotoSize = PhotoSize.Small
            });
        }

        private async Task EnviarCommandExecute()
        {
            // An empty string means the data is valid; otherwise the text is the message to show.
            var message = VerificaDados();

            if (string.IsNullOrWhiteSpace(message))
                await Enviar();
            else
                await pageDialogService.DisplayAlertAsync("Login", message, "Ok");
        }

        private string VerificaDados()
        {
            // The front is checked first, so with neither image chosen only the front message
            // appears.
            if (string.IsNullOrWhiteSpace(imagemFrenteFileName))
                return "Favor informar uma imagem para a frente do documento";

            if (string.IsNullOrWhiteSpace(imagemVersoFileName))
                return "Favor informar uma imagem para o verso do documento";

            return string.Empty;
        }

        private async Task Enviar()
        {
            Busy = true;

            var documentoFrente = new Dictionary<string, string>
            {
                { "DocumentoNome", imagemFrenteFileName },
                { "DocumentoBase64", imageFrenteBase64 },
            };

            var documentoVerso = new Dictionary<string, string>
            {
                { "DocumentoNome", imagemVersoFileName },
                { "DocumentoBase64", imageVersoBase64 },

            };

            // Front first, back second, in the list sent as ListaDocumentosAnexo.
            var listaDocumentos = new object[] { documentoFrente, documentoVerso };

            // Reads the doctor's id from the shared Singletons.Usuario, which must already hold a
            // Medico.
            var submit = new Dictionary<string, object>()
            {
                { "MedicoUID", Singletons.Usuario.Medico.MedicoUID },
                { "ListaDocumentosAnexo", listaDocumentos }

            };

            // The returned string is treated as an error message, and empty or whitespace means
            // success.
            var response = await documentosService.EnviarDocumento(submit);

            if (string.IsNullOrWhiteSpace(response))
            {
                // The local status is updated before navigating. The absolute URI rebuilds the
                // stack as a NavigationPage hosting ConversasPage.
                Singletons.Usuario.Status = (int)Usuario.StatusUsuario.DocumentosEnviados;
                await pageDialogService.DisplayAlertAsync("Documentação", "Documento enviado com sucesso.", "Ok");
                await navigationService.NavigateAsync("/NavigationPage/ConversasPage");
                await usuarioService.AtualizaTokenFirebase();

            }
            else
                await pageDialogService.DisplayAlertAsync("Documentação", response, "Ok");

            // Reset after both branches, so the commands re-enable after a failure message too.
            Busy = false;
        }

        private async Task ProsseguirCommandExecute()
        {
            // Skips the upload and goes to the same destination, with the same token call, as a
            // successful send.
            await navigationService.NavigateAsync("/NavigationPage/ConversasPage");
            await usuarioService.AtualizaTokenFirebase();
        }
        public bool Busy
        {
            get => busy;
            set
            {
                // The two commands re-query CanExecute only when the value actually changes.
                if (SetProperty(ref busy, value))
                {
                    EnviarCommand.RaiseCanExecuteChanged();
                    ProsseguirCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public ImageSource DocumentoImagemFrente
        {
            get => documentoImagemFrente;
            set => SetProperty(ref documentoImagemFrente, value);
        }

        public ImageSource DocumentoImagemVerso
        {
            get => documentoImagemVerso;
            set => SetProperty(ref documentoImagemVerso, value);
        }
    }
}
