/*
 * App-side user account, deserialized by Json.NET from the server's keys or built from UsuarioDTO
 * by ModelAdapter, with an access level and a doctor profile.
 */
using Newtonsoft.Json;

namespace Dortanex.Models
{
    public class Usuario
    {
        [JsonProperty("UsuarioUID")]
        public string UsuarioUID { get; set; }

        [JsonProperty("NomeCompleto")]
        public string Nome { get; set; }

        [JsonProperty("Email")]
        public string Email { get; set; }

        [JsonProperty("Celular")]
        public string Celular { get; set; }

        /// <summary>
        /// Stored as a raw byte, so any value the server sends is accepted.
        /// </summary>
        [JsonProperty("StatusConta")]
        public byte Status { get; set; }

        [JsonProperty("FotoPerfilURL")]
        public string Foto { get; set; }

        [JsonProperty("NivelAcesso")]
        public NivelAcesso NivelAcesso { get; set; }

        [JsonProperty("Medico")]
        public Medico Medico { get; set; }

        /// <summary>
        /// The states of Status that the confirmation routes by, numbered as CadastroStatus.
        /// </summary>
        public enum StatusUsuario
        {
            /// <summary>
            /// Values start at 2, so a Status of 0 or 1 cast to this enum has no name and ToString
            /// gives the bare number.
            /// </summary>
            Confirmado = 2,
            DocumentosEnviados = 3,
            Ativo = 4
        }

    }
}
