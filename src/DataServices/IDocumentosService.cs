/*
 * Contract for sending a document given as a string-to-object dictionary, with an asynchronous
 * string result.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Dortanex.DataServices
{
    public interface IDocumentosService
    {
        Task<string> EnviarDocumento(Dictionary<string, object> data);
    }
}
