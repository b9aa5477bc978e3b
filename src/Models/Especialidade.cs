/*
 * Specialty with its identifier; the JSON key "Especialidade" fills the Descricao property.
 */
using Newtonsoft.Json;

namespace Dortanex.Models
{
    public class Especialidade
    {
        [JsonProperty("EspecialidadeUID")]
        public string EspecialidadeUID { get; set; }

        [JsonProperty("Especialidade")]
        public string Descricao { get; set; }
    }
}
