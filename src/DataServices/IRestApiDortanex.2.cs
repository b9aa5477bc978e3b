using Dortanex.Models;
using Refit;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Dortanex.DataServices
{ 
    public interface IRestApiDortanex
    {
        #region Redes/Especialidades

        /// <summary>
        /// Lookups in this region send no body and take no user input, except the rede UID in the
        /// path.
        /// </summary>
        [Get("/Redes/Lista/")]
        Task<List<Rede>> ObterRedes();

        [Get("/Helper/NiveisAcesso")]
        Task<List<NivelAcesso>> ObterNiveisAcesso();

        [Get("/Especialidades/Lista")]
        Task<List<Especialidade>> ObterEspecialidades();

        /// <summary>
        /// redeUID is put into the URL path, so it must not be null or empty.
        /// </summary>
        [Get("/Especialidades/ListaPorRede/{redeUID}")]
        Task<List<Especialidade>> ObterEspecialidadeDaRede(string redeUID);

        //Busca Especialidade pelo UID da clinica.
        [Post("/Especialidades/ListaEspecialidadePorClinica")]
        Task<List<Especialidade>> ObterEspecialidadesPorClinica([Body(BodySerializationMethod.UrlEncoded)] Dictionary<string, string> data);

        #endregion


        #region Clinicas

        [Get("/Clinicas/Lista/")]
        Task<List<Clinica>> ObterClinicas();

        #endregion


        #region Cadastro/Login
        
        /// <summary>
        /// Every POST in this interface sends a URL-encoded form body, not JSON; the server reads
        /// the dictionary keys as field names.
        /// </summary>
        [Post("/Usuarios/Cadastro")]
        Task<UsuarioDTO> Cadastro([Body(BodySerializationMethod.UrlEncoded)] Dictionary<string, string> data);

        /// <summary>
        /// Returns true or false only, with no reason for a rejected token.
        /// </summary>
        [Post("/Usuarios/ConfirmaToken")]
        Task<bool> ConfirmaToken([Body(BodySerializationMethod.UrlEncoded)] Dictionary<string, string> data);

        [Post("/Usuarios/ReenviarToken")]
        Task<bool> ReenviarToken([Body(BodySerializationMethod.UrlEncoded)] Dictionary<string, string> data);

        [Post("/Usuarios/ReenviarTokenPorEmail")]
        Task<bool> ReenviarTokenPorEmail([Body(BodySerializationMethod.UrlEncoded)] Dictionary<string, string> data);

        /// <summary>
        /// Sends the push notification token to the server.
        /// </summary>
        [Post("/Usuarios/AtualizaDadosUsuarioFireBase")]
        Task<bool> AtualizaTokenFirebase([Body(BodySerializationMethod.UrlEncoded)] Dictionary<string, string> data);

        [Post("/Usuarios/Login")]
        Task<UsuarioDTO> Login([Body(BodySerializationMethod.UrlEncoded)] Dictionary<string, string> data);

        /// <summary>
        /// uid is a path segment and must not be null or empty.
        /// </summary>
        [Get("/Usuarios/Detalhes/{uid}")]
        Task<UsuarioDTO> UsuarioDetalhes(string uid);

        [Post("/Usuarios/FotoPerfil")]
        Task<string> AtualizarFotoPerfil([Body(BodySerializationMethod.UrlEncoded)] Dictionary<string, string> data);

        #endregion

        #region Tela Radiologistas

        [Post("/Medicos/PesquisaMedico")]
        Task<List<UsuarioDTO>> PesquisarMedicos([Body(BodySerializationMethod.UrlEncoded)] Dictionary<string, string> data);

        #endregion

        #region Documentos

        /// <summary>
        /// Values are of type object, so each one is turned into text before it is form-encoded.
        /// </summary>
        [Post("/Documentos/Cadastro")]
        Task<bool> EnviarDocumento([Body(BodySerializationMethod.UrlEncoded)] Dictionary<string, object> data);

        [Post("/Documentos/ListaPorMedico")]
        Task<List<Documento>> ObterDocumentos([Body(BodySerializationMethod.UrlEncoded)] Dictionary<string, string> data);

        #endregion

        #region Minha Conta

        /// <summary>
        /// Returns Usuario, while the other user calls return UsuarioDTO.
        /// </summary>
        [Post("/Medicos/ListaContatosPorMedico")]
        Task<List<Usuario>> Radiologistas([Body(BodySerializationMethod.UrlEncoded)] Dictionary<string, string> data);

        [Post("/Medicos/MinhaConta")]
        Task<bool> AtualizarDadosDoMedico([Body(BodySerializationMethod.UrlEncoded)] Dictionary<string, string> data);

        [Post("/Qualificacoes/ListaPorUsuario")]
        Task<List<QualificacaoAcademica>> ObterQualificacoesDoMedico([Body(BodySerializationMethod.UrlEncoded)] Dictionary<string, string> data);

        /// <summary>
        /// Returns the stored record, which the client needs if it later updates or removes it.
        /// </summary>
        [Post("/Qualificacoes/Cadastro")]
        Task<QualificacaoAcademica> AdicionarQualificacao([Body(BodySerializationMethod.UrlEncoded)] Dictionary<string, string> data);

        [Post("/Qualificacoes/Atualiza")]
        Task<bool> AtualizarQualificacao([Body(BodySerializationMethod.UrlEncoded)] Dictionary<string, string> data);

        [Post("/Qualificacoes/RemoveQualificacao")]
        Task<bool> RemoverQualificacao([Body(BodySerializationMethod.UrlEncoded)] Dictionary<string, string> data);

        #endregion

        #region Chat

        [Post("/Canais/CarregaCanaisExistentes")]
        Task<List<Canal>> ObterCanaisAbertos([Body(BodySerializationMethod.UrlEncoded)] Dictionary<string, string> data);

        [Post("/Canais/CarregaCanal")]
        Task<Canal> AbrirNovoCanal([Body(BodySerializationMethod.UrlEncoded)] Dictionary<string, string> data);

        /// <summary>
        /// The reply is a free-form key-value map rather than a typed model.
        /// </summary>
        [Post("/Mensagens/EnviaMensagem")]
        Task<Dictionary<string, string>> EnviarMensagem([Body(BodySerializationMethod.UrlEncoded)] Dictionary<string, string> data);

        /// <summary>
        /// Like EnviarDocumento, this takes object values, so non-string values go into the form as
        /// text.
        /// </summary>
        [Post("/Mensagens/CarregaMensagens")]
        Task<List<Mensagem>> ObterMensagens([Body(BodySerializationMethod.UrlEncoded)] Dictionary<string, object> data);
        #endregion

    }
}
