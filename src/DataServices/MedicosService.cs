/*
 * Wraps the REST calls that update a doctor's data and that list, add, update and remove the
 * doctor's academic qualifications, each through a Refit client made per call. Update and remove
 * return an empty string on success and otherwise a message, taking the API's ExceptionMessage
 * when the error body has one. The list call returns an empty list on any failure, and the add
 * call returns null. ObterQualificacoes takes the doctor UID from Singletons.Usuario.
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
    public static class MedicosService
    {
        public static async Task<string> AtualizarDados(Dictionary<string, string> data)
        {
            var api = RestService.For<IRestApiDortanex>(EndPoints.RestApiDortanex, EndPoints.RefitSettings);
            try
            {
                // The API answers with a boolean. False is a refusal without an HTTP error and
                // gets its own retry message, separate from the ApiException path.
                var atualizou = await api.AtualizarDadosDoMedico(data);
                if(atualizou)
                    return string.Empty;
                else
                    return "Não foi possível atualizar os dados. Tente novamente.";
            }
            catch (ApiException ex)
            {
                if (string.IsNullOrWhiteSpace(ex.Content))
                {
                    return ex.ReasonPhrase;
                }
                else
                {
                    // For example, a 400 whose body has no ExceptionMessage returns the reason
                    // phrase, such as "Bad Request".
                    return ApiExceptionHelper.Mensagem(ex.Content) ?? ex.ReasonPhrase;
                }
            }
            catch (Exception ex)
            {
                return "Aconteceu algum problema ao atualizar os dados";
            }
        }

        public static async Task<List<QualificacaoAcademica>> ObterQualificacoes()
        {
            var api = RestService.For<IRestApiDortanex>(EndPoints.RestApiDortanex, EndPoints.RefitSettings);
            // This is built before the try. If Singletons.Usuario or its Medico is null, the
            // NullReferenceException reaches the caller instead of becoming an empty list.
            var dto = new Dictionary<string, string> {
                { "MedicoUID", Singletons.Usuario.Medico.MedicoUID }
            };

            try
            {
                return await api.ObterQualificacoesDoMedico(dto);
            }
            catch (Exception ex)
            {
                return new List<QualificacaoAcademica>();
            }
        }

        public static async Task<QualificacaoAcademica> AdicionarQualificacao(Dictionary<string, string> data)
        {
            var api = RestService.For<IRestApiDortanex>(EndPoints.RestApiDortanex, EndPoints.RefitSettings);
            try
            {
                // On either kind of failure the result is null and the error text is dropped, so
                // null is the only failure signal the caller gets.
                return await api.AdicionarQualificacao(data);
            }
            catch (ApiException ex)
            {
                return null;
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        public static async Task<string> AtualizarQualificacao(Dictionary<string, string> data)
        {
            var api = RestService.For<IRestApiDortanex>(EndPoints.RestApiDortanex, EndPoints.RefitSettings);
            try
            {
                // Same contract as AtualizarDados: true maps to an empty string and false to the
                // retry message.
                var atualizou = await api.AtualizarQualificacao(data);
                if (atualizou)
                    return string.Empty;
                else
                    return "Não foi possível atualizar os dados. Tente novamente.";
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
                return "Aconteceu algum problema ao atualizar os dados";
            }
        }

        public static async Task<string> RemoverQualificacao(string uid)
        {
            var api = RestService.For<IRestApiDortanex>(EndPoints.RestApiDortanex, EndPoints.RefitSettings);
            try
            {
                // Only the qualification's UID is sent; no doctor identifier goes with it.
                var dto = new Dictionary<string, string> {
                    { "QualificacaoAcademicaUID", uid }
                };

                var removeu = await api.RemoverQualificacao(dto);
                if(removeu)
                    return string.Empty;
                else
                    return "Não foi possível remover a qualificação. Tente novamente.";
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
                return "Aconteceu algum problema ao remover a qualificação";
            }
        }
    }
}
