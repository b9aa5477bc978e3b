/*
 * Network with an identifier and a name; the name is read from the JSON key Rede.
 */
using Newtonsoft.Json;

namespace Dortanex.Models
{
    public class Rede
    {
        [JsonProperty("RedeUID")]
        public string RedeUID { get; set; }

        [JsonProperty("Rede")]
        public string Nome { get; set; }
    }
}
