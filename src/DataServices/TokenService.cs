/*
 * Confirms the verification token for a user and asks the API to resend it by SMS or by e-mail.
 * Each method sends a small form keyed by UsuarioUID and ignores any response body. It returns an
 * empty string when the call completes without an HTTP error. Otherwise it returns the API's
 * ExceptionMessage, the HTTP reason phrase, or a fixed message for failures that are not HTTP
 * errors.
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
    public class TokenService : ITokenService
    {
        public async Task<string> ConfirmaToken(string usuarioUID, string token)
        {
            var api = RestService.For<IRestApiDortanex>(EndPoints.RestApiDortanex, EndPoints.RefitSettings);
            // Neither value is checked here; empty or null values are passed on as they are for
            // the server to reject.
            var dto = new Dictionary<string, string>
            {
                { "UsuarioUID", usuarioUID },
                { "CelularToken", token }
            };

            try
            {
                // Success is inferred only from the absence of an exception; Refit throws
                // ApiException for any non-success status.
                await api.ConfirmaToken(dto);
                return string.Empty;
            }
            catch (ApiException ex)
            {
                if (string.IsNullOrWhiteSpace(ex.Content))
                {
                    return ex.ReasonPhrase;
                }
                else
                {
                    // Falls back to the reason phrase when the body has no ExceptionMessage or is
                    // not JSON, so callers never read it as success.
                    return ApiExceptionHelper.Mensagem(ex.Content) ?? ex.ReasonPhrase;
                }
            }
            catch (Exception ex)
            {
                return "Aconteceu algum problema ao confirmar o token";
            }
        }     
        
        public async Task<string> ReenviarTokenPorSMS(string usuarioUID)
        {
            var api = RestService.For<IRestApiDortanex>(EndPoints.RestApiDortanex, EndPoints.RefitSettings);
            var dto = new Dictionary<string, string>
            {
                { "UsuarioUID", usuarioUID }
            };

            try
            {
                // The SMS and e-mail variants differ only in the endpoint called, and they share
                // the same failure messages.
                await api.ReenviarToken(dto);
                return string.Empty;
            }
            catch (ApiException ex)
            {
                // An error response with an empty or whitespace body yields just the reason
                // phrase, for example "Not Found" for a 404.
                if (string.IsNullOrWhiteSpace(ex.Content))
                {
                    return ex.ReasonPhrase;
                }
                else
                {
                    return ApiExceptionHelper.Mensagem(ex.Content) ?? ex.ReasonPhrase;
                }
            }
            catch (Exception ex)
            {
                return "Aconteceu algum problema ao pedir o reenvio do token";
            }
        }

        public async Task<string> ReenviarTokenPorEmail(string usuarioUID)
        {
            var api = RestService.For<IRestApiDortanex>(EndPoints.RestApiDortanex, EndPoints.RefitSettings);
            var dto = new Dictionary<string, string>
            {
                { "UsuarioUID", usuarioUID }
            };

            try
            {
                await api.ReenviarTokenPorEmail(dto);
                return string.Empty;
            }
            catch (ApiException ex)
            {
                if (string.IsNullOrWhiteSpace(ex.Content))
                {
                    return ex.ReasonPhrase;
                }
                else
                {
                    return ApiExceptionHelper.Mensagem(ex.Content) ?? ex.ReasonPhrase;
                }
            }
            catch (Exception ex)
            {
                return "Aconteceu algum problema ao pedir o reenvio do token";
            }
        }
    }
}
