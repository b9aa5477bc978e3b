/*
 * Drives a simulated phone against the shared server fixture to check push handling: a new token
 * must reach both the server log and the phone's own settings file, and a received push must
 * update the conversation list before an opened push navigates into that conversation.
 */
using System;
using System.IO;
using Xunit;

namespace Dortanex.Tests
{
    [Collection("App")]
    public class PushTests
    {
        readonly Servidor servidor;

        public PushTests(Servidor servidor)
        {
            this.servidor = servidor;
        }

        [Fact]
        public void UmNovoTokenEhGuardadoEEnviado()
        {
            var medico = servidor.NovoMedico("Paulinho da Viola");
            using var telefone = new Telefone(servidor);
            telefone.Entrar(medico);

            telefone.Fazer("push token tok-novo");

            Assert.Equal(1, servidor.Linhas($"TOKEN {medico.UsuarioUID}: tok-novo", 1));
            Assert.Contains("tok-novo", File.ReadAllText(Path.Combine(telefone.Home, "settings.json")));
        }

        [Fact]
        public void ANotificacaoMudaAConversaEAoSerAbertaMostraAsMensagens()
        {
            var medico = servidor.NovoMedico("Beth Carvalho");
            servidor.Mensagem(Radiologistas.Helena, servidor.Conversa(medico, Radiologistas.Helena), "Primeira");
            using var telefone = new Telefone(servidor);
            telefone.Entrar(medico);
            // The channel key is read from the server's Chat/Canal answer, so the push payload
            // names the same conversation the message was seeded in.
            var chave = servidor.Post("Chat/Canal", new { medico.UsuarioUID })[0].GetProperty("FirebaseCanalUID").GetString();
            var horario = DateTimeOffset.Now.AddDays(-1);

            var recebida = telefone.Fazer($"push received FirebaseCanalUID={chave};body=Laudo pronto;DataHorario={horario:O}");
            // The timestamp is one day old, so the row shows Ontem plus the local hour, and the
            // push body stands in as the last-message text.
            Assert.Contains($"row 1 Helena Prado Vasconcelos | Laudo pronto | Ontem {horario.ToLocalTime():HH:mm}", recebida);

            var aberta = telefone.Fazer($"push opened FirebaseCanalUID={chave};DataHorario={horario:O}");
            // Opening the push shows the stored message Primeira, not the push body, and back then
            // returns to the conversation list.
            Assert.StartsWith("== Helena Prado Vasconcelos\nrow 1 Primeira", aberta);
            Assert.StartsWith("== CONVERSAS", telefone.Fazer("back"));
        }
    }
}
