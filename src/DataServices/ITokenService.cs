/*
 * Contract for three asynchronous token operations, each keyed by a user UID string and returning
 * a string.
 */
using System.Threading.Tasks;

namespace Dortanex.DataServices
{
    public interface ITokenService
    {
        Task<string> ConfirmaToken(string usuarioUID, string token);
        Task<string> ReenviarTokenPorSMS(string usuarioUID);
        Task<string> ReenviarTokenPorEmail(string usuarioUID);
    }
}
