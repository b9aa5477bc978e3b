/*
 * Checks the conversation list and the contacts screen behind new_message: what each row shows,
 * opening a conversation, and searching for other doctors. Rows are read as "row N" lines whose
 * fields are separated by " | ".
 */
using System.Linq;
using Xunit;

namespace Dortanex.Tests
{
    [Collection("App")]
    public class ConversasTests
    {
        readonly Servidor servidor;

        public ConversasTests(Servidor servidor)
        {
            this.servidor = servidor;
        }

        [Fact]
        public void AsConversasAbertasMostramNomeUltimaMensagemEHorario()
        {
            var medico = servidor.NovoMedico("Milton Nascimento");
            // Mensagem returns the message's time, and the row shows it converted to the phone's
            // local time as hours and minutes.
            var horario = servidor.Mensagem(Radiologistas.Helena, servidor.Conversa(medico, Radiologistas.Helena), "Exame liberado");
            using var telefone = new Telefone(servidor);

            Assert.Contains($"row 1 Helena Prado Vasconcelos | Exame liberado | {horario.ToLocalTime():HH:mm}", telefone.Entrar(medico));
            Assert.Contains("row 1 Exame liberado", telefone.Fazer("row 1"));
            Assert.StartsWith("== MINHA CONTA", telefone.Fazer("back", "tap user_perfil"));
            Assert.StartsWith("== Contatos", telefone.Fazer("back", "tap new_message"));
        }

        [Fact]
        public void UmaNovaConversaComUmRadiologistaAbreSuasMensagens()
        {
            var medico = servidor.NovoMedico("Djavan Caetano");
            using var telefone = new Telefone(servidor);
            telefone.Entrar(medico);

            // "wait row 3" waits for a third row before the screen is read.
            var contatos = telefone.Fazer("tap new_message", "wait row 3");
            Assert.Contains("row 1 Helena Prado Vasconcelos | Neurorradiologia\nrow 2 Ricardo Almeida Toledo | Abdome\nrow 3 Marina Costa Ferraz | Cabeça e Pescoço", contatos);

            Assert.StartsWith("== Helena Prado Vasconcelos", telefone.Fazer("row 1"));
            Assert.Contains("row 1 Helena Prado Vasconcelos", telefone.Fazer("back"));
            // Opening a radiologist and going back creates exactly one conversation on the server
            // for this doctor.
            Assert.Single(servidor.Post("Chat/Canal", new { medico.UsuarioUID }).EnumerateArray());
        }

        [Fact]
        public void APesquisaTrocaOsRadiologistasPelosMedicosEncontrados()
        {
            var medico = servidor.NovoMedico("Djavan Pesquisa");
            var outro = servidor.NovoMedico("Djavan Outro");
            using var telefone = new Telefone(servidor);
            telefone.Entrar(medico);
            telefone.Fazer("tap new_message", "wait row 3");

            var achados = telefone.Fazer("type CRM, Nome - Especialidade = djavan", "tap Pesquisar");
            Assert.Contains("row 1 Djavan Outro", achados);
            // Only row lines are checked, so the searcher's name elsewhere on the screen does not
            // count; the searcher must not be among the results.
            Assert.DoesNotContain("Djavan Pesquisa", achados.Split('\n').Where(l => l.StartsWith("row")));
            Assert.Contains("row 1 Ricardo Almeida Toledo | Abdome", telefone.Fazer("type CRM, Nome - Especialidade = abdome", "tap Pesquisar"));
            // Clearing the search text brings the three radiologists back.
            Assert.Contains("row 3 Marina Costa Ferraz", telefone.Fazer("type CRM, Nome - Especialidade = "));

            // Offline the search finds no one, and the screen stays usable.
            var semRede = telefone.Fazer("network off", "type CRM, Nome - Especialidade = abdome", "tap Pesquisar");
            // No row lines and no busy indicator remain after the failed search.
            Assert.DoesNotContain("\nrow ", semRede);
            Assert.DoesNotContain("\nbusy", semRede);
        }
    }
}
