/*
 * Tests the account screen behind user_perfil: editing the doctor's data and photo, required
 * fields, logging out, and the list of academic qualifications. Saved values are read back through
 * the login request the app itself uses, and Desvio makes a single save fail before the real one
 * goes through.
 */
using System.IO;
using System.Linq;
using Xunit;

namespace Dortanex.Tests
{
    [Collection("App")]
    public class MinhaContaTests
    {
        readonly Servidor servidor;

        public MinhaContaTests(Servidor servidor)
        {
            this.servidor = servidor;
        }

        [Fact]
        public void OsDadosEAFotoDoMedicoSaoSalvosNoServidor()
        {
            var medico = servidor.NovoMedico("Adoniran Barbosa");
            using var desvio = new Desvio(servidor);
            using var telefone = new Telefone(servidor, desvio.Api);
            telefone.Entrar(medico);
            var foto = Path.Combine(telefone.Home, "perfil.png");
            File.WriteAllBytes(foto, new byte[] { 1, 1, 2 });

            Assert.Contains("entry Nome: Adoniran Barbosa\n", telefone.Fazer("tap user_perfil"));
            // The staged photo is taken through the Câmera choice of the picture sheet.
            telefone.Fazer("type Título = Dr.", "type Local de Trabalho = Hospital Central", "pick Especialidade = Cardiologia", "photo " + foto, "tap image 1", "answer Câmera");
            // An error with no ExceptionMessage is not taken for a save.
            desvio.Responder("Medico/AtualizarDadosDoMedico", 500, Desvio.ErroSemMensagem, "application/json");
            Assert.EndsWith("alert Minha Conta: Internal Server Error [Ok]", telefone.Fazer("tap Salvar"));
            desvio.Responder(null);
            // The data typed before the failed save are still on the form for the retry.
            Assert.EndsWith("alert Minha Conta: Dados atualizados com sucesso. [Ok]", telefone.Fazer("answer Ok", "tap Salvar"));

            var usuario = servidor.Post("Usuario/Login3", new { medico.Celular, Senha = "" });
            Assert.Equal("Dr.", usuario.GetProperty("Medico").GetProperty("Titulo").GetString());
            Assert.Equal("Hospital Central", usuario.GetProperty("Medico").GetProperty("LocalTrabalho").GetString());
            // The specialty comes back as an object whose own Especialidade field holds the name.
            Assert.Equal("Cardiologia", usuario.GetProperty("Medico").GetProperty("Especialidade").GetProperty("Especialidade").GetString());
            // The photo is stored as a URL, not as the local path.
            Assert.StartsWith("http", usuario.GetProperty("FotoPerfilURL").GetString());

            telefone.Reiniciar();
            // After a restart the picker still shows the saved specialty.
            Assert.Contains("picker Especialidade: Cardiologia", telefone.Fazer("tap user_perfil"));
        }

        [Fact]
        public void NomeEEspecialidadeSaoObrigatorios()
        {
            using var telefone = new Telefone(servidor);
            telefone.Entrar(servidor.NovoMedico("Cartola"));
            telefone.Fazer("tap user_perfil");

            // The name is filled from the account, so the specialty check fails first; clearing
            // the name after choosing a specialty brings the name alert.
            Assert.EndsWith("alert Minha Conta: É obrigatório selecionar uma especialidade [Ok]", telefone.Fazer("tap Salvar"));
            telefone.Fazer("answer Ok", "pick Especialidade = Pediatria", "type Nome = ");
            Assert.EndsWith("alert Minha Conta: É obrigatório informar o nome [Ok]", telefone.Fazer("tap Salvar"));
        }

        [Fact]
        public void SairDoAppEsqueceOUsuario()
        {
            using var telefone = new Telefone(servidor);
            telefone.Entrar(servidor.NovoMedico("Noel Rosa"));

            Assert.StartsWith("== DORTANEX\nlabel Nome Completo", telefone.Fazer("tap user_perfil", "tap SAIR DO APP"));
            // After logging out, a restart also opens the registration form, so the stored user is
            // gone.
            Assert.StartsWith("== DORTANEX\nlabel Nome Completo", telefone.Reiniciar());
        }

        [Fact]
        public void AsQualificacoesSaoIncluidasAlteradasERemovidas()
        {
            var medico = servidor.NovoMedico("Pixinguinha");
            using var desvio = new Desvio(servidor);
            using var telefone = new Telefone(servidor, desvio.Api);
            telefone.Entrar(medico);

            Assert.StartsWith("== QUALIFICAÇÕES", telefone.Fazer("tap user_perfil", "tap QUALIFICAÇÕES ACADÊMICAS"));
            // tap add opens an empty form, and the year is picked from a list.
            telefone.Fazer("tap add", "type Qualificação = Residência em Radiologia", "type Local = USP", "pick Selecione o Ano = 2015");
            desvio.Responder("Medico/NovaQualificacao");
            // For this route the app shows its own message instead of the HTTP reason.
            Assert.EndsWith("alert Qualificação: Não foi possível incluir a atualização [Ok]", telefone.Fazer("tap SALVAR ALTERAÇÕES"));
            desvio.Responder(null);
            telefone.Fazer("answer Ok");
            Assert.EndsWith("alert Qualificação: Dados atualizados com sucesso [Ok]", telefone.Fazer("tap SALVAR ALTERAÇÕES"));
            Assert.Contains("row 1 Residência em Radiologia | 2015 | USP", telefone.Fazer("answer Ok"));

            // Opening a row fills the form with that qualification for editing.
            Assert.Contains("entry Local: USP\nlabel Ano de conclusão\npicker Selecione o Ano: 2015", telefone.Fazer("row 1"));
            telefone.Fazer("type Local = FMUSP", "tap SALVAR ALTERAÇÕES");
            Assert.Contains("row 1 Residência em Radiologia | 2015 | FMUSP", telefone.Fazer("answer Ok"));
            // The server holds a single qualification with the new place, so editing updates the
            // entry rather than adding one.
            Assert.Equal("FMUSP", servidor.Post("Medico/ObterQualificacoesDoMedico", new { medico.MedicoUID }).EnumerateArray().Single().GetProperty("LocalConclusao").GetString());

            Assert.DoesNotContain("row 1", telefone.Fazer("menu 1 Remover"));
            // Removing through the row's menu deletes the qualification on the server too.
            Assert.Empty(servidor.Post("Medico/ObterQualificacoesDoMedico", new { medico.MedicoUID }).EnumerateArray());
        }
    }
}
