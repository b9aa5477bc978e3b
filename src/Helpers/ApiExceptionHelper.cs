using System;
using Newtonsoft.Json;

namespace Dortanex.Helpers
{
    public static class ApiExceptionHelper
    {
        /// <summary>
        /// The ExceptionMessage of a server error body, or null when the body is not JSON or has
        /// none, so the caller falls back to a message of its own.
        /// </summary>
        public static string Mensagem(string conteudo)
        {
            try
            {
                var erro = JsonConvert.DeserializeAnonymousType(conteudo, new { ExceptionMessage = "" });
                return string.IsNullOrWhiteSpace(erro?.ExceptionMessage) ? null : erro.ExceptionMessage;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
