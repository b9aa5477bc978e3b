/*
 * Academic qualification holding its description, completion year and place, renamed from the
 * server's JSON keys.
 */
using Newtonsoft.Json;

namespace Dortanex.Models
{
    public class QualificacaoAcademica
    {
        [JsonProperty("QualificacaoAcademicaUID")]
        public string QualificacaoAcademicaUID { get; set; }

        [JsonProperty("QualificacaoAcademica")]
        public string Descricao { get; set; }

        /// <summary>
        /// The year is kept as a string, so no numeric check happens here.
        /// </summary>
        [JsonProperty("AnoConclusao")]
        public string Ano { get; set; }

        [JsonProperty("LocalConclusao")]
        public string Local { get; set; }
    }
}
