using Refit;

namespace Dortanex.DataServices
{
    public static class EndPoints
    {
        /// <summary>
        /// Read by every service each time it builds a client, so changing it at run time affects
        /// later calls.
        /// </summary>
        public static string RestApiDortanex = "https://dortanex.example/api";

        /// <summary>
        /// Passed with every client: the models name their JSON fields with Newtonsoft's
        /// JsonProperty, so the bodies go through Newtonsoft.Json.
        /// </summary>
        public static readonly RefitSettings RefitSettings = new RefitSettings(new NewtonsoftJsonContentSerializer());
    }
}
