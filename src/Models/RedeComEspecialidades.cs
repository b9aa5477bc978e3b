/*
 * Network together with the specialties it offers, used by Medico.Redes; the JSON key Rede becomes
 * Nome.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Dortanex.Models
{
    public class RedeComEspecialidades
    {
        [JsonProperty("RedeUID")]
        public string RedeUID { get; set; }

        [JsonProperty("Rede")]
        public string Nome { get; set; }

        [JsonProperty("Especialidades")]
        public List<Especialidade> Especialidades { get; set; }

    }
}
