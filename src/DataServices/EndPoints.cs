namespace Dortanex.DataServices
{
    public static class EndPoints
    {
        /// <summary>
        /// Read by every service each time it builds a client, so changing it at run time affects
        /// later calls.
        /// </summary>
        public static string RestApiDortanex = "https://dortanex.example/api";
    }
}
