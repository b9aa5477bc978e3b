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
    /// <summary>
    /// Returns an empty string on success and a message on any failure, never throwing.
    /// </summary>
    public class DocumentosService : IDocumentosService
    {
        public async Task<string> EnviarDocumento(Dictionary<string, object> data)
        {
            var api = RestService.For<IRestApiDortanex>(EndPoints.RestApiDortanex, EndPoints.RefitSettings);
            try
            {
                // The server answers with a boolean; false means the documents were not accepted.
                var enviou = await api.EnviarDocumento(data);
                if (enviou)
                    return string.Empty;
                else
                    return "Não foi possível enviar o documento. Tente novamente.";
            }
            catch (ApiException ex)
            {
                // Without a body there is nothing to parse, so the HTTP reason phrase stands in as
                // the message.
                if (string.IsNullOrWhiteSpace(ex.Content))
                {
                    return ex.ReasonPhrase;
                }
                else
                {
                    // Expects a JSON body with ExceptionMessage; without it the HTTP reason phrase
                    // is the message.
                    return ApiExceptionHelper.Mensagem(ex.Content) ?? ex.ReasonPhrase;
                }
            }
            catch (Exception ex)
            {
                return "Não foi possível confirmar envio do Documento. Enviar novamente.";
            }
        }
    }
}
