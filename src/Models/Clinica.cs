/*
 * JSON shape of a clinic: its identifier, its name read from the "Clinica" key, and its
 * specialties.
 */
using Newtonsoft.Json;

namespace Dortanex.Models
{
    public class Clinica
    {
        [JsonProperty("ClinicaUID")]
        public string ClinicaUID { get; set; }

        [JsonProperty("Clinica")]
        public string Nome { get; set; }

        [JsonProperty("ListaEspecialidades")]
        public Especialidade[] Especialidades { get; set; }
    }
}
