/*
 * JSON shape of a document, with its identifier and the name read from "DocumentoNome".
 */
using Newtonsoft.Json;

namespace Dortanex.Models
{
    public class Documento
    {
        [JsonProperty("DocumentoUID")]
        public string DocumentoUID { get; set; }

        [JsonProperty("DocumentoNome")]
        public string Nome { get; set; }
    }
}
