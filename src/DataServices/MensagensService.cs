/*
 * Fetches the messages of a channel from a given instant, and posts new messages through the REST
 * API. Fetching swallows every failure as an empty list. Sending wraps the outcome in a Result
 * whose Content holds the server's DataCadastro time.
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
    public static class MensagensService
    {
        public static async Task<List<Mensagem>> ObterMensagens(Canal _canal, DateTimeOffset horario)
        {
            var api = RestService.For<IRestApiDortanex>(EndPoints.RestApiDortanex, EndPoints.RefitSettings);
            // The "O" round-trip format keeps fractional seconds and the UTC offset, so the server
            // receives the exact instant passed in.
            var data = new Dictionary<string, object>
            {
                { "CanalUID", _canal.CanalUID },
                { "DataMensagem", horario.ToString("O") }
            };

            try
            {
                return await api.ObterMensagens(data);
            }
            catch (ApiException ex)
            {
                return new List<Mensagem>();
            }
            catch (Exception ex)
            {
                return new List<Mensagem>();
            }
        }

        public static async Task<Result> EnviarMensagem(Dictionary<string, string> data)
        {
            var api = RestService.For<IRestApiDortanex>(EndPoints.RestApiDortanex, EndPoints.RefitSettings);
            
            try
            {
                var content = await api.EnviarMensagem(data);
                // MinValue stays as Content when the reply has no DataCadastro key, which marks
                // the time as unknown without failing the send. If the reply itself is null,
                // ContainsKey throws and the generic-error Result is returned even though the call
                // completed.
                var data_mensagem = DateTimeOffset.MinValue;
                if (content.ContainsKey("DataCadastro"))
                    data_mensagem = DateTimeHelper.StringToDateTime(content["DataCadastro"]);
                
                return new Result() { IsOk = true, Message = string.Empty, Content = data_mensagem };
            }
            catch (ApiException ex)
            {
                if (string.IsNullOrWhiteSpace(ex.Content))
                {
                    // Failed Results leave Content unset.
                    return new Result() { IsOk = false, Message = ex.ReasonPhrase };
                }
                else
                {
                    return new Result() { IsOk = false, Message = ApiExceptionHelper.Mensagem(ex.Content) ?? ex.ReasonPhrase };
                }
            }
            catch (Exception ex)
            {
                return new Result() { IsOk = false, Message = "Occoreu algum erro, tente novamente." };
            }
        }
    }
}
