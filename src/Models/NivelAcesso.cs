/*
 * Access level with an untyped identifier; the JSON key NivelAcesso fills Descricao.
 */
using Newtonsoft.Json;

namespace Dortanex.Models
{
    public class NivelAcesso
    {
        [JsonProperty("NivelAcessoUID")]
        public object NivelAcessoUID { get; set; }

        [JsonProperty("NivelAcesso")]
        public string Descricao { get; set; }
    }
}
