/*
 * Wraps the Refit client for sign-up, user details, doctor search, chat channels, push token and
 * profile photo, and turns every failure into a return value instead of an exception. Each method
 * builds its own client from EndPoints before calling. Methods that return a string return an
 * empty string on success and a message on failure. User records fetched from the server pass
 * through PersisteDadosUsuario, and later calls read the current user's UID from
 * Singletons.Usuario.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Dortanex.Helpers;
using Dortanex.Models;
using Newtonsoft.Json;
using Plugin.Connectivity;
using Refit;

namespace Dortanex.DataServices
{
    public class UsuarioService : IUsuarioService
    {
        /// <summary>
        /// On success the returned user is stored and an empty string comes back. Refit raises
        /// ApiException for a non-success status, and its body or reason phrase becomes the
        /// message. Any other exception falls through to the fixed text at the end.
        /// </summary>
        public async Task<string> Cadastro(Dictionary<string, string> data)
        {
            var restApi = RestService.For<IRestApiDortanex>(EndPoints.RestApiDortanex, EndPoints.RefitSettings);
            try
            {
                var usuarioDTO = await restApi.Cadastro(data);
                PersisteDadosUsuario(usuarioDTO);
                return string.Empty;
            }
            catch (ApiException exception)
            {
                if (string.IsNullOrWhiteSpace(exception.Content))
                {
                    return exception.ReasonPhrase;
                }
                // The server error body is expected to carry an ExceptionMessage field. A body
                // without it, or not JSON, gives the reason phrase instead.
                return ApiExceptionHelper.Mensagem(exception.Content) ?? exception.ReasonPhrase;
            }
            catch (Exception)
            {
            }
            return "Não foi possível efetuar o cadastro.";
        }

        /// <summary>
        /// Returns null when offline, an empty string on success, or a message otherwise, so
        /// callers can tell a missing network apart from a server error. The fetched user replaces
        /// the stored one.
        /// </summary>
        public async Task<string> ObterDetalhes(string usuarioUID)
        {
            if (!CrossConnectivity.Current.IsConnected)
            {
                return null;
            }
            var restApi = RestService.For<IRestApiDortanex>(EndPoints.RestApiDortanex, EndPoints.RefitSettings);
            try
            {
                var result = await restApi.UsuarioDetalhes(usuarioUID);
                PersisteDadosUsuario(result);
                return string.Empty;
            }
            catch (ApiException exception)
            {
                if (string.IsNullOrWhiteSpace(exception.Content))
                {
                    return exception.ReasonPhrase;
                }
                return ApiExceptionHelper.Mensagem(exception.Content) ?? exception.ReasonPhrase;
            }
            catch (Exception)
            {
            }
            return "Não foi possível obter os dados atualizados.";
        }

        public async Task<ObservableCollection<Usuario>> ObterMedicos(string dadosPesquisa)
        {
            var usuarios = new ObservableCollection<Usuario>();
            var data = new Dictionary<string, string> {
                { "Busca", dadosPesquisa }
            };
            var restApi = RestService.For<IRestApiDortanex>(EndPoints.RestApiDortanex, EndPoints.RefitSettings);
            try
            {
                var usuariosDTO = await restApi.PesquisarMedicos(data);
                foreach (var usuarioDTO in usuariosDTO)
                {
                    // Leaves the signed-in user out of the search results.
                    if (usuarioDTO.UsuarioUID != Singletons.Usuario.UsuarioUID)
                    {
                        usuarios.Add(ModelAdapter.UsuarioDTOtoUsuario(usuarioDTO));
                    }
                }
                return usuarios;
            }
            catch (ApiException exception)
            {
                if (string.IsNullOrWhiteSpace(exception.Content))
                {
                    return usuarios;
                }
                var ex = ApiExceptionHelper.Mensagem(exception.Content);
                return usuarios;
            }
            catch (Exception)
            {
                return usuarios;
            }
        }

        /// <summary>
        /// Converts the DTO once and gives the same Usuario to Singletons.Usuario and, as JSON, to
        /// Settings.User, so the in-memory user and the saved user match.
        /// </summary>
        public void PersisteDadosUsuario(UsuarioDTO usuarioDTO)
        {
            Settings.User = JsonConvert.SerializeObject(Singletons.Usuario = ModelAdapter.UsuarioDTOtoUsuario(usuarioDTO));
        }

        /// <summary>
        /// Returns null when offline and an empty list on any other failure. That includes a null
        /// Singletons.Usuario, because it is read inside the try.
        /// </summary>
        public async Task<List<Canal>> ObterCanaisAbertos()
        {
            if (!CrossConnectivity.Current.IsConnected)
            {
                return null;
            }

            var restApi = RestService.For<IRestApiDortanex>(EndPoints.RestApiDortanex, EndPoints.RefitSettings);
            try
            {
                var data = new Dictionary<string, string>
                {
                    { "UsuarioUID", Singletons.Usuario.UsuarioUID }
                };
                var canais = await restApi.ObterCanaisAbertos(data);
                // Newest first: a channel whose last message came later sorts ahead of older ones.
                return canais.OrderByDescending(c => c.UltimaMensagemHorario).ToList();
            }
            catch (Exception)
            {
            }
            return new List<Canal>();
        }

        /// <summary>
        /// There is no connectivity check. A network error, a server error, or a missing
        /// Singletons.Usuario or Singletons.Clinica all end as null.
        /// </summary>
        public async Task<Canal> AbrirNovoCanal(string destinoUID, string tipoCanal)
        {
            var restApi = RestService.For<IRestApiDortanex>(EndPoints.RestApiDortanex, EndPoints.RefitSettings);
            try
            {
                var data = new Dictionary<string, string>
                {
                    { "UsuarioUID", Singletons.Usuario.UsuarioUID },
                    { "ClinicaUID", Singletons.Clinica.ClinicaUID },
                    { "DestinoUID", destinoUID },
                    { "TipoCanal", tipoCanal }
                };

                return await restApi.AbrirNovoCanal(data);
            }
            catch (Exception)
            {
            }
            return null;
        }

        /// <summary>
        /// With no stored token or no user, nothing is sent and the empty string matches the
        /// success result. Only an exception reports failure; the server's bool reply is not read.
        /// </summary>
        public async Task<string> AtualizaTokenFirebase()
        {
            if (string.IsNullOrWhiteSpace(Settings.FirebaseToken) || Singletons.Usuario == null)
            {
                return string.Empty;
            }
            try
            {
                var restApi = RestService.For<IRestApiDortanex>(EndPoints.RestApiDortanex, EndPoints.RefitSettings);

                var data = new Dictionary<string, string>
                {
                    { "UsuarioUID", Singletons.Usuario.UsuarioUID },
                    { "PushNotificationID", Settings.FirebaseToken },
                    { "TipoPlataformaID", "1" }
                };
                await restApi.AtualizaTokenFirebase(data);
                Trace.WriteLine("Firebase Token atualizado.");
                return string.Empty;
            }
            catch (ApiException refitEx)
            {
                if (string.IsNullOrWhiteSpace(refitEx.Content))
                {
                    return refitEx.ReasonPhrase;
                }
                return ApiExceptionHelper.Mensagem(refitEx.Content) ?? refitEx.ReasonPhrase;
            }
            catch (Exception)
            {
            }
            return "Não foi possível atualiza o Token do Firebase.";
        }

        /// <summary>
        /// Only the in-memory user gets the new photo link; Settings.User is not rewritten here.
        /// </summary>
        public async Task<string> AtualizarFotoPerfil(Dictionary<string, string> data)
        {
            var restApi = RestService.For<IRestApiDortanex>(EndPoints.RestApiDortanex, EndPoints.RefitSettings);

            try
            {
                // The reply comes wrapped in double quotes. For example, a 9-character reply
                // "abc.jpg" becomes the 7 characters from index 1 to 7. A null reply or one
                // shorter than 2 characters throws, and the general catch turns that into the
                // failure message.
                var result = await restApi.AtualizarFotoPerfil(data);

                // Remove aspas '"' no início e final do link.                
                var resultString = result.Substring(1, result.Length - 2);
                //Podemos assumir que a foto é válida
                Singletons.Usuario.Foto = resultString;
                return string.Empty;
            }
            catch (ApiException refitEx)
            {
                if (string.IsNullOrWhiteSpace(refitEx.Content))
                {
                    return refitEx.ReasonPhrase;
                }
                return ApiExceptionHelper.Mensagem(refitEx.Content) ?? refitEx.ReasonPhrase;
            }
            catch (Exception)
            {
            }
            return "Aconteceu algum problema ao atualizar a foto.";
        }
    }
}
