/*
 * Server payload for a user, with the same JSON keys as Usuario except that Medico uses MedicoDTO
 * and its wrapped-array shape; ModelAdapter converts it into Usuario.
 */
using Newtonsoft.Json;

namespace Dortanex.Models
{
    public class UsuarioDTO
    {
        [JsonProperty("UsuarioUID")]
        public string UsuarioUID { get; set; }

        [JsonProperty("NomeCompleto")]
        public string Nome { get; set; }

        [JsonProperty("Email")]
        public string Email { get; set; }

        [JsonProperty("Celular")]
        public string Celular { get; set; }

        [JsonProperty("StatusConta")]
        public byte Status { get; set; }

        [JsonProperty("FotoPerfilURL")]
        public string Foto { get; set; }

        [JsonProperty("NivelAcesso")]
        public NivelAcesso NivelAcesso { get; set; }

        /// <summary>
        /// Must be present for ModelAdapter.UsuarioDTOtoUsuario, which reads its fields without a
        /// null check.
        /// </summary>
        [JsonProperty("Medico")]
        public MedicoDTO Medico { get; set; }

    }
}
