/*
 * Doctor profile as deserialized by Json.NET, including its main specialty, the networks it works
 * in with their specialties, and its own specialty list.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Dortanex.Models
{
    public class Medico
    {
        [JsonProperty("MedicoUID")]
        public string MedicoUID { get; set; }

        [JsonProperty("Nome")]
        public string Nome { get; set; }

        /// <summary>
        /// Maps the JSON key "Crm" onto the property CRM.
        /// </summary>
        [JsonProperty("Crm")]
        public string CRM { get; set; }

        [JsonProperty("Titulo")]
        public string Titulo { get; set; }

        [JsonProperty("LocalTrabalho")]
        public string LocalTrabalho { get; set; }

        [JsonProperty("Especialidade")]
        public Especialidade Especialidade { get; set; }

        /// <summary>
        /// Read from "ListaClinicaEspecialidades", whereas MedicoDTO reads networks from
        /// "ListaRedeEspecialidades".
        /// </summary>
        [JsonProperty("ListaClinicaEspecialidades")]
        public List<RedeComEspecialidades> Redes { get; set; }


        [JsonProperty("ListaMedicoEspecialidades")]
        public List<Especialidade> Especialidades { get; set; }

    }
}
