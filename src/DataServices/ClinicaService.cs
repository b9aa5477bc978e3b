/*
 * Fetches the clinic list, and the radiologists of the clinic held in Singletons.Clinica, from the
 * REST API through a Refit client built on each call. Any failure, HTTP or otherwise, is swallowed
 * and turned into an empty list, so an empty result can mean either no data or a failed call.
 * AtualizaFotoRadiologistas loads the radiologists first and then hands them to SalvaFotos on a
 * thread-pool thread.
 */
using Dortanex.Helpers;
using Dortanex.Models;
using System;
using System.Collections.Generic;
using Refit;
using System.Threading.Tasks;

namespace Dortanex.DataServices
{
    public static class ClinicaService
    {
        public static async Task<List<Clinica>> ObterClinicas()
        {
            var api = RestService.For<IRestApiDortanex>(EndPoints.RestApiDortanex, EndPoints.RefitSettings);
            try
            {
                return await api.ObterClinicas();
            }
            catch (Exception ex)
            {
                return new List<Clinica>();
            }
        }

        public static async Task<List<Usuario>> ObterRadiologistas()
        {
            var api = RestService.For<IRestApiDortanex>(EndPoints.RestApiDortanex, EndPoints.RefitSettings);
            try
            {
                // Singletons.Clinica is read inside the try, so while it is null the lookup also
                // ends in the empty list rather than a thrown exception.
                var formData = new Dictionary<string, string> {
                    { "ClinicaUID", Singletons.Clinica.ClinicaUID }
                };

                return await api.Radiologistas(formData);
            }
            catch (Exception ex)
            {
                return new List<Usuario>();
            }
        }

        public static async Task AtualizaFotoRadiologistas(IFileHelper iFileHelper)
        {
            var radiologistas = await ObterRadiologistas();
            await Task.Run(() => SalvaFotos(iFileHelper, radiologistas));
        }

        private static void SalvaFotos(IFileHelper iFileHelper, List<Usuario> radiologistas)
        {
        }
    }
}
