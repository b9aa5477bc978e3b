/*
 * Contract for an asynchronous login that takes one string and returns a string result.
 */
using System.Threading.Tasks;

namespace Dortanex.DataServices
{
    public interface ILoginService
    {
        Task<string> Login(string celular);
    }
}
