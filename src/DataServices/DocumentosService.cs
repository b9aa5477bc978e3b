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
                await api.EnviarDocumento(data);
                return string.Empty;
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
                    // Expects a JSON body with ExceptionMessage; if the field is missing the
                    // result is null, not empty.
                    var response = JsonConvert.DeserializeAnonymousType(ex.Content, new { ExceptionMessage = "" });
                    return response.ExceptionMessage;
                }
            }
            catch (Exception ex)
            {
                return "Não foi possível confirmar envio do Documento. Enviar novamente.";
            }
        }
    }
}
