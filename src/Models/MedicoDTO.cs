/*
 * Doctor shape as received from the server, where networks and specialties arrive as arrays of
 * wrapper objects, each holding one network or one specialty, instead of flat lists.
 */
using Newtonsoft.Json;

namespace Dortanex.Models
{
    public class MedicoDTO
    {
        [JsonProperty("MedicoUID")]
        public string MedicoUID { get; set; }

        [JsonProperty("Nome")]
        public string Nome { get; set; }

        [JsonProperty("Crm")]
        public string CRM { get; set; }

        [JsonProperty("Titulo")]
        public string Titulo { get; set; }

        [JsonProperty("LocalTrabalho")]
        public string LocalTrabalho { get; set; }

        [JsonProperty("Especialidade")]
        public Especialidade Especialidade { get; set; }

        /// <summary>
        /// Each entry wraps a network under "Rede", and that network carries its specialties as an
        /// array.
        /// </summary>
        [JsonProperty("ListaRedeEspecialidades")]
        public ListaRedeEspecialidade[] ListaRedeEspecialidades { get; set; }

        [JsonProperty("ListaMedicoEspecialidades")]
        public ListaMedicoEspecialidade[] ListaMedicoEspecialidades { get; set; }
    }

    /// <summary>
    /// Matches the JSON object that wraps each network entry.
    /// </summary>
    public class ListaRedeEspecialidade
    {
        [JsonProperty("Rede")]
        public RedeComEspecialidadesDTO Rede { get; set; }

    }

    /// <summary>
    /// Matches the JSON object that wraps each specialty entry.
    /// </summary>
    public class ListaMedicoEspecialidade
    {
        [JsonProperty("Especialidade")]
        public Especialidade Especialidade { get; set; }
    }
}
