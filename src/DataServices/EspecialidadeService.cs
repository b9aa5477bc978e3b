/*
 * Loads either every speciality or only those of the clinic in Singletons.Clinica from the REST
 * API. Every exception is swallowed and turned into an empty list, so callers can't tell a failed
 * call from a clinic with no specialities.
 */
using Dortanex.Helpers;
using Dortanex.Models;
using System;
using System.Collections.Generic;
using Refit;
using System.Threading.Tasks;

namespace Dortanex.DataServices
{
    public static class EspecialidadeService
    {
        public static async Task<List<Especialidade>> ObterEspecialidades()
        {
            var api = RestService.For<IRestApiDortanex>(EndPoints.RestApiDortanex, EndPoints.RefitSettings);
            try
            {
                return await api.ObterEspecialidades();
            }
            catch (Exception ex)
            {
                return new List<Especialidade>();
            }
        }

        public static async Task<List<Especialidade>> ObterEspecialidadesPorClinica()
        {
            var api = RestService.For<IRestApiDortanex>(EndPoints.RestApiDortanex, EndPoints.RefitSettings);
            try
            {
                // A null Singletons.Clinica throws here inside the try, so it also yields the
                // empty list.
                var formData = new Dictionary<string, string> {
                    { "ClinicaUID", Singletons.Clinica.ClinicaUID }
                };

                return await api.ObterEspecialidadesPorClinica(formData);
            }
            catch (Exception ex)
            {
                return new List<Especialidade>();
            }
        }
    }
}
