/*
 * Contract for user operations, all asynchronous except PersisteDadosUsuario: Cadastro and
 * AtualizarFotoPerfil take string dictionaries, and results are strings, an observable collection
 * of Usuario, a Canal list, or one Canal.
 */
using Dortanex.Models;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace Dortanex.DataServices
{
    public interface IUsuarioService
    {
        Task<string> Cadastro(Dictionary<string, string> data);

        Task<string> ObterDetalhes(string usuarioUID);

        Task<ObservableCollection<Usuario>> ObterMedicos(string dadosPesquisa);

        void PersisteDadosUsuario(UsuarioDTO usuarioDTO);

        Task<string> AtualizaTokenFirebase();

        Task<List<Canal>> ObterCanaisAbertos();

        Task<Canal> AbrirNovoCanal(string destinoUID, string tipoCanal);

        Task<string> AtualizarFotoPerfil(Dictionary<string, string> data);

    }
}
