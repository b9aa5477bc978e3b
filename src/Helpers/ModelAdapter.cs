/*
 * Maps a server-side user DTO onto the app's user model, copying the scalar fields and building a
 * new doctor object.
 */
using Dortanex.Models;

namespace Dortanex.Helpers
{
    public static class ModelAdapter
    {
        public static Usuario UsuarioDTOtoUsuario(UsuarioDTO usuarioDTO)
        {
            // The doctor's network and specialty lists start as new empty lists, and the DTO's
            // wrapped arrays are not read. usuarioDTO.Medico is dereferenced directly, so it must
            // not be null. NivelAcesso and Especialidade are shared by reference with the DTO, not
            // copied.
            var usuario = new Usuario
            {
                UsuarioUID = usuarioDTO.UsuarioUID,
                Nome = usuarioDTO.Nome,
                Email = usuarioDTO.Email,
                Celular = usuarioDTO.Celular,
                Status = usuarioDTO.Status,
                Foto = usuarioDTO.Foto,
                NivelAcesso = usuarioDTO.NivelAcesso,
                Medico = new Medico
                {
                    MedicoUID = usuarioDTO.Medico.MedicoUID,
                    Nome = usuarioDTO.Medico.Nome,
                    CRM = usuarioDTO.Medico.CRM,
                    Titulo = usuarioDTO.Medico.Titulo,
                    LocalTrabalho = usuarioDTO.Medico.LocalTrabalho,
                    Especialidade = usuarioDTO.Medico.Especialidade,
                    Especialidades = new System.Collections.Generic.List<Especialidade>(),
                    Redes = new System.Collections.Generic.List<RedeComEspecialidades>()
                },
            };
            return usuario;
        }
    }
}
