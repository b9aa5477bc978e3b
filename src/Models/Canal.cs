/*
 * Maps a chat channel both to JSON, through the JsonProperty names, and to Realm storage; the
 * [Ignored] Foto and Horario properties are kept off Realm storage.
 */
using Xamarin.Forms;
using Realms;
using Newtonsoft.Json;
using System;

namespace Dortanex.Models
{
    public class Canal : RealmObject
    {
        [JsonProperty("CanalUID")]
        public string CanalUID { get; set; }

        [JsonProperty("DescricaoCanal")]
        public string Descricao { get; set; }

        [JsonProperty("FirebaseCanalUID")]
        public string FirebaseKey { get; set; }

        [JsonProperty("IsGrupo")]
        public bool IsGrupo { get; set; }

        [JsonProperty("FotoURL")]
        public string FotoURL { get; set; }

        /// <summary>
        /// Realm skips this property, so an ImageSource built for display is never persisted and
        /// must be set again after loading.
        /// </summary>
        [Ignored]
        public ImageSource Foto { get; set; }

        [JsonProperty("MensagemHorario")]
        public DateTimeOffset? UltimaMensagemHorario { get; set; }

        [JsonProperty("MensagemTexto")]
        public string UltimaMensagemTexto { get; set; }

        [Ignored]
        public string Horario { get; set; }

        /// <summary>
        /// Realm needs a public parameterless constructor to create objects when it reads them
        /// back.
        /// </summary>
        public Canal()
        { }
    }
}
