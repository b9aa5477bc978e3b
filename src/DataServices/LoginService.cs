/*
 * Logs a user in by mobile number alone, sending an empty Senha. On success it stores the returned
 * user through the injected IUsuarioService. The outcome comes back as a string: empty on success,
 * otherwise a message to show.
 */
using Dortanex.Helpers;
using Dortanex.Models;
using Newtonsoft.Json;
using Refit;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Dortanex.DataServices
{
	public class LoginService : ILoginService
	{
        /// <summary>
        /// Set by the constructor. If it is null, a successful login throws inside the try and
        /// returns the generic error message.
        /// </summary>
        private readonly IUsuarioService usuarioService;
        
        public LoginService(IUsuarioService usuarioService)
        {
            this.usuarioService = usuarioService;
        }

		public async Task<string> Login(string celular)
		{
			var api = RestService.For<IRestApiDortanex>(EndPoints.RestApiDortanex, EndPoints.RefitSettings);
			var dto = new Dictionary<string, string> {
					{ "Celular", celular },
					{ "Senha", string.Empty }
				};

			try
			{
				// A null body means no account matched the number. Only a non-null result is
				// persisted, so the stored user is never overwritten with null.
				var retorno = await api.Login(dto);
				if (retorno == null)
				{
					return "Não encontramos o seu cadastro. Verifique o número informado e tente novamente.";
				}
				else
				{
                    usuarioService.PersisteDadosUsuario(retorno);
					return string.Empty;
				}
			}
			catch (ApiException ex)
			{
				if (string.IsNullOrWhiteSpace(ex.Content))
				{
					return ex.ReasonPhrase;
				}
				else
				{
					// A body without ExceptionMessage, or not JSON, falls back to the reason
					// phrase, so a caller checking for empty never misreads it.
					return ApiExceptionHelper.Mensagem(ex.Content) ?? ex.ReasonPhrase;
				}
			}
            catch (Exception ex)
            {
                return "Occoreu algum erro, tente novamente.";
            }
        }		
	}
}
