/*
 * Tests one conversation's screen: sending and receiving text, sending a photo and opening it, and
 * refusing to send when offline or when the server fails. The message box is the entry with an
 * empty label, so "type = ..." fills it; "tap image 2" sends it and "tap image 1" attaches a
 * picture.
 */
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;

namespace Dortanex.Tests
{
    [Collection("App")]
    public class MensagensTests
    {
        readonly Servidor servidor;

        public MensagensTests(Servidor servidor)
        {
            this.servidor = servidor;
        }

        [Fact]
        public void TextoEnviadoERecebidoAparecemNaConversa()
        {
            var medico = servidor.NovoMedico("Gilberto Gil");
            var canal = servidor.Conversa(medico, Radiologistas.Helena);
            // A message from the radiologist exists before login, so the conversation opens with
            // one row.
            servidor.Mensagem(Radiologistas.Helena, canal, "Pode mandar o exame");
            using var telefone = new Telefone(servidor);
            telefone.Entrar(medico);
            telefone.Fazer("row 1");

            var enviada = telefone.Fazer("type = Segue o laudo", "tap image 2");
            Assert.Contains("row 1 Pode mandar o exame | ", enviada);
            // A sent message shows its time with seconds before the text, while a received one
            // shows the text first.
            Assert.Matches(@"row 2 \d\d:\d\d:\d\d \| Segue o laudo", enviada);
            // The message box is emptied after a send.
            Assert.Contains("entry : \n", enviada);
            Assert.Equal("Segue o laudo", servidor.Mensagens(canal).EnumerateArray().Last().GetProperty("Mensagem").GetString());

            // The reply comes a moment later, as from a person: the app asks the server for what
            // follows half a second past the last message it keeps.
            Thread.Sleep(1000);
            servidor.Mensagem(Radiologistas.Helena, canal, "Recebido, obrigada");
            // wait holds until the reply text appears, which is picked up without any command to
            // refresh.
            Assert.Contains("row 3 Recebido, obrigada | ", telefone.Fazer("wait Recebido, obrigada"));
            Assert.Contains("| Recebido, obrigada |", telefone.Fazer("back"));
            // Reopening shows exactly three messages, so the reply fetched while the screen was
            // open is not listed twice.
            Assert.Equal(3, telefone.Fazer("row 1").Split('\n').Count(l => l.StartsWith("row")));
        }

        [Fact]
        public void AFotoVaiComoImagemEAbreNaTelaDeImagem()
        {
            var medico = servidor.NovoMedico("Jorge Ben");
            var canal = servidor.Conversa(medico, Radiologistas.Helena);
            using var telefone = new Telefone(servidor);
            telefone.Entrar(medico);
            var foto = Path.Combine(telefone.Home, "torax.png");
            File.WriteAllBytes(foto, new byte[] { 7, 8, 9 });

            telefone.Fazer("row 1", "photo " + foto, "tap image 1");
            // Fotos returns the staged picture, which is sent at once as the conversation's first
            // message.
            Assert.Contains("row 1 ", telefone.Fazer("answer Fotos"));
            Assert.Contains("| torax.png", telefone.Tela);
            var anexo = servidor.Mensagens(canal).EnumerateArray().Single().GetProperty("AnexoURL").GetString();
            Assert.EndsWith(".png", anexo);

            // On the phone that sent it, the image screen shows the local file; after a restart it
            // shows the server's attachment URL instead.
            Assert.Equal("== \nimage " + foto, telefone.Fazer("row 1"));
            // Back from the image, a sent message still becomes the conversation's last one, kept
            // on the phone for when the list cannot be fetched.
            telefone.Fazer("back", "type = Chegou o laudo?", "tap image 2", "network off");
            Assert.Contains("| Chegou o laudo? |", telefone.Fazer("back"));
            telefone.Reiniciar();
            Assert.Equal("== \nimage " + anexo, telefone.Fazer("row 1", "row 1"));
        }

        [Fact]
        public void SemRedeOuComErroAMensagemNaoEhEnviada()
        {
            var medico = servidor.NovoMedico("Elza Soares");
            var canal = servidor.Conversa(medico, Radiologistas.Helena);
            using var desvio = new Desvio(servidor);
            using var telefone = new Telefone(servidor, desvio.Api);
            telefone.Entrar(medico);

            telefone.Fazer("row 1", "network off", "type = Alguém aí?");
            // Offline, the send is refused and the typed text stays in the box.
            Assert.EndsWith("alert Sem conexão: Não é possivel enviar mensagens enquanto offline [Ok]", telefone.Fazer("tap image 2"));
            Assert.Contains("entry : Alguém aí?", telefone.Fazer("answer Ok"));
            desvio.Responder("Chat/Mensagem");
            Assert.EndsWith("alert Envio da Mensagem: Bad Gateway [Ok]", telefone.Fazer("network on", "tap image 2"));
            Assert.Contains("entry : Alguém aí?", telefone.Fazer("answer Ok"));
            // Neither attempt left a message on the server.
            Assert.Empty(servidor.Mensagens(canal).EnumerateArray());
        }
    }
}
