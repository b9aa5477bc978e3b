/*
 * Array-based counterpart of RedeComEspecialidades, used inside ListaRedeEspecialidade to receive
 * a network with its specialties.
 */
using Newtonsoft.Json;

namespace Dortanex.Models
{
    public class RedeComEspecialidadesDTO
    {
        [JsonProperty("RedeUID")]
        public string RedeUID { get; set; }

        [JsonProperty("Rede")]
        public string Nome { get; set; }

        [JsonProperty("Especialidades")]
        public Especialidade[] Especialidades { get; set; }

    }
}
