#pragma warning disable

namespace Dortanex.DataServices
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Net.Http;
    using global::System.Threading.Tasks;
    using global::Refit;
    
    /// <summary>
    /// The IRestApiDortanex.
    /// </summary>
    [Headers("User-Agent: Refit Integration", "Content-Type: application/json")]
    public interface IRestApiDortanex
    {
        
        /// <summary>
        /// The ObterRedes.
        /// </summary>
        [Get("/Rede")]
        Task<global::System.Collections.Generic.List<global::Dortanex.Models.Rede>> ObterRedes();
        
        /// <summary>
        /// The ObterNiveisAcesso.
        /// </summary>
        [Get("/NivelAcesso")]
        Task<global::System.Collections.Generic.List<global::Dortanex.Models.NivelAcesso>> ObterNiveisAcesso();
        
        /// <summary>
        /// The ObterEspecialidades.
        /// </summary>
        [Get("/Especialidade")]
        Task<global::System.Collections.Generic.List<global::Dortanex.Models.Especialidade>> ObterEspecialidades();
        
        /// <summary>
        /// The ObterEspecialidadeDaRede.
        /// redeUID is put into the URL path, so it must not be null or empty.
        /// </summary>
        /// <param name="redeUID">The redeUID.</param>
        [Get("/Especialidade/Rede/{redeUID}")]
        Task<global::System.Collections.Generic.List<global::Dortanex.Models.Especialidade>> ObterEspecialidadeDaRede(string redeUID);
        
        /// <summary>
        /// The ObterEspecialidadesPorClinica.
        /// Busca Especialidade pelo UID da clinica.
        /// </summary>
        /// <param name="data">The data.</param>
        [Post("/Especialidade/Clinica")]
        Task<global::System.Collections.Generic.List<global::Dortanex.Models.Especialidade>> ObterEspecialidadesPorClinica(global::System.Collections.Generic.Dictionary<string, string> data);
        
        /// <summary>
        /// The ObterClinicas.
        /// </summary>
        [Get("/Clinica")]
        Task<global::System.Collections.Generic.List<global::Dortanex.Models.Clinica>> ObterClinicas();
        
        /// <summary>
        /// The Cadastro.
        /// </summary>
        /// <param name="data">The data.</param>
        [Post("/Usuario/Cadastro2")]
        Task<global::Dortanex.Models.UsuarioDTO> Cadastro(global::System.Collections.Generic.Dictionary<string, string> data);
        
        /// <summary>
        /// The ConfirmaToken.
        /// Returns true or false only, with no reason for a rejected token.
        /// </summary>
        /// <param name="data">The data.</param>
        [Post("/Usuario/ConfirmaToken")]
        Task<bool> ConfirmaToken(global::System.Collections.Generic.Dictionary<string, string> data);
        
        /// <summary>
        /// The ReenviarToken.
        /// </summary>
        /// <param name="data">The data.</param>
        [Post("/Usuario/ReenviarToken")]
        Task<bool> ReenviarToken(global::System.Collections.Generic.Dictionary<string, string> data);
        
        /// <summary>
        /// The ReenviarTokenPorEmail.
        /// </summary>
        /// <param name="data">The data.</param>
        [Post("/Usuario/ReenviarTokenPorEmail")]
        Task<bool> ReenviarTokenPorEmail(global::System.Collections.Generic.Dictionary<string, string> data);
        
        /// <summary>
        /// The AtualizaTokenFirebase.
        /// Sends the push notification token to the server.
        /// </summary>
        /// <param name="data">The data.</param>
        [Post("/Usuario/AtualizaTokenFirebase")]
        Task<bool> AtualizaTokenFirebase(global::System.Collections.Generic.Dictionary<string, string> data);
        
        /// <summary>
        /// The Login.
        /// </summary>
        /// <param name="data">The data.</param>
        [Post("/Usuario/Login3")]
        Task<global::Dortanex.Models.UsuarioDTO> Login(global::System.Collections.Generic.Dictionary<string, string> data);
        
        /// <summary>
        /// The UsuarioDetalhes.
        /// uid is a path segment and must not be null or empty.
        /// </summary>
        /// <param name="uid">The uid.</param>
        [Get("/Usuario/UsuarioUID/{uid}")]
        Task<global::Dortanex.Models.UsuarioDTO> UsuarioDetalhes(string uid);
        
        /// <summary>
        /// The AtualizarFotoPerfil.
        /// </summary>
        /// <param name="data">The data.</param>
        [Post("/Usuario/AtualizarFotoPerfil")]
        Task<string> AtualizarFotoPerfil(global::System.Collections.Generic.Dictionary<string, string> data);

        /// <summary>
        /// The PesquisarMedicos.
        /// </summary>
        /// <param name="data">The data.</param>
        [Post("/Usuario/PesquisaMedico")]
        Task<global::System.Collections.Generic.List<global::Dortanex.Models.UsuarioDTO>> PesquisarMedicos(global::System.Collections.Generic.Dictionary<string, string> data);

        /// <summary>
        /// The EnviarDocumento.
        /// </summary>
        /// <param name="data">The data.</param>
        [Post("/Doc")]
        Task<bool> EnviarDocumento(global::System.Collections.Generic.Dictionary<string, object> data);
        
        /// <summary>
        /// The ObterDocumentos.
        /// </summary>
        /// <param name="data">The data.</param>
        [Post("/Doc/ObterDocDoMedico")]
        Task<global::System.Collections.Generic.List<global::Dortanex.Models.Documento>> ObterDocumentos(global::System.Collections.Generic.Dictionary<string, string> data);
        
        /// <summary>
        /// The Radiologistas.
        /// Returns Usuario, while the other user calls return UsuarioDTO.
        /// </summary>
        /// <param name="data">The data.</param>
        [Post("/Modalidade/Referral")]
        Task<global::System.Collections.Generic.List<global::Dortanex.Models.Usuario>> Radiologistas(global::System.Collections.Generic.Dictionary<string, string> data);
        
        /// <summary>
        /// The AtualizarDadosDoMedico.
        /// </summary>
        /// <param name="data">The data.</param>
        [Post("/Medico/AtualizarDadosDoMedico")]
        Task<bool> AtualizarDadosDoMedico(global::System.Collections.Generic.Dictionary<string, string> data);
        
        /// <summary>
        /// The ObterQualificacoesDoMedico.
        /// </summary>
        /// <param name="data">The data.</param>
        [Post("/Medico/ObterQualificacoesDoMedico")]
        Task<global::System.Collections.Generic.List<global::Dortanex.Models.QualificacaoAcademica>> ObterQualificacoesDoMedico(global::System.Collections.Generic.Dictionary<string, string> data);
        
        /// <summary>
        /// The AdicionarQualificacao.
        /// Returns the stored record, which the client needs if it later updates or removes it.
        /// </summary>
        /// <param name="data">The data.</param>
        [Post("/Medico/NovaQualificacao")]
        Task<global::Dortanex.Models.QualificacaoAcademica> AdicionarQualificacao(global::System.Collections.Generic.Dictionary<string, string> data);
        
        /// <summary>
        /// The AtualizarQualificacao.
        /// </summary>
        /// <param name="data">The data.</param>
        [Post("/Medico/AtualizarQualificacao")]
        Task<bool> AtualizarQualificacao(global::System.Collections.Generic.Dictionary<string, string> data);
        
        /// <summary>
        /// The RemoverQualificacao.
        /// </summary>
        /// <param name="data">The data.</param>
        [Post("/Medico/RemoverQualificacao")]
        Task<bool> RemoverQualificacao(global::System.Collections.Generic.Dictionary<string, string> data);
        
        /// <summary>
        /// The ObterCanaisAbertos.
        /// </summary>
        /// <param name="data">The data.</param>
        [Post("/Chat/Canal")]
        Task<global::System.Collections.Generic.List<global::Dortanex.Models.Canal>> ObterCanaisAbertos(global::System.Collections.Generic.Dictionary<string, string> data);
        
        /// <summary>
        /// The AbrirNovoCanal.
        /// </summary>
        /// <param name="data">The data.</param>
        [Post("/Chat/Canal/Novo")]
        Task<global::Dortanex.Models.Canal> AbrirNovoCanal(global::System.Collections.Generic.Dictionary<string, string> data);
        
        /// <summary>
        /// The EnviarMensagem.
        /// The reply is a free-form key-value map rather than a typed model.
        /// </summary>
        /// <param name="data">The data.</param>
        [Post("/Chat/Mensagem")]
        Task<global::System.Collections.Generic.Dictionary<string, string>> EnviarMensagem(global::System.Collections.Generic.Dictionary<string, string> data);
        
        /// <summary>
        /// The ObterMensagens.
        /// </summary>
        /// <param name="data">The data.</param>
        [Post("/Chat/Mensagem/-1")]
        Task<global::System.Collections.Generic.List<global::Dortanex.Models.Mensagem>> ObterMensagens(global::System.Collections.Generic.Dictionary<string, object> data);
    }
}
#pragma warning restore
