/*
 * Chat message stored in a Realm database and also deserialized from server JSON, with two
 * display-only fields kept out of storage.
 */
using System;
using Dortanex.Helpers;
using Newtonsoft.Json;
using Realms;
using Xamarin.Forms;

namespace Dortanex.Models
{
    public class Mensagem : RealmObject
    {
        [Preserve]
        public string MensagemUID { get; set; }

        [JsonProperty("DataCadastro"), Preserve]
        public DateTimeOffset Horario { get; set; }

        // quando as mensagens virão do servidor, vai como UsuarioUID
        [JsonProperty("UsuarioUID"), Preserve]
        public string RemetenteUID { get; set; }

        [JsonProperty("TipoMensagemID"), Preserve]
        public byte TipoMensagem { get; set; }

        [JsonProperty("NomeRemetente"), Preserve]
        public string RemetenteNome { get; set; }

        [JsonProperty("Mensagem"), Preserve]
        public string Texto { get; set; }

        [Preserve]
        public string AnexoURL { get; set; }

        /// <summary>
        /// Compares the sender with the logged-in user while ignoring case through ToUpper; it
        /// throws if either ID or Singletons.Usuario is null.
        /// </summary>
        public bool IsIncoming => Singletons.Usuario.UsuarioUID.ToUpper() != RemetenteUID.ToUpper();

        [Preserve]
        public string CanalUID { get; set; }

        /// <summary>
        /// Ignored keeps this field and the next one out of the Realm schema, so neither is
        /// persisted.
        /// </summary>
        [Ignored]
        public string HorarioFormatado { get; set; }

        [Ignored]
        public ImageSource DocumentoImagem { get; set; }

    }
}
