/*
 * Tests the document upload screen shown to a doctor with status 2. Front and back images are both
 * required, are chosen through a picture sheet, and are sent to the server, which moves the
 * account to status 3. Image files are written into the phone's Home folder and staged with a
 * photo command before the sheet is opened.
 */
using System.IO;
using Xunit;

namespace Dortanex.Tests
{
    [Collection("App")]
    public class DocumentosTests
    {
        readonly Servidor servidor;

        public DocumentosTests(Servidor servidor)
        {
            this.servidor = servidor;
        }

        [Fact]
        public void FrenteEVersoVaoAoServidor()
        {
            var medico = servidor.NovoMedico("Chico Buarque", status: 2);
            using var desvio = new Desvio(servidor);
            using var telefone = new Telefone(servidor, desvio.Api);
            telefone.Entrar(medico);
            var frente = Path.Combine(telefone.Home, "frente.png");
            var verso = Path.Combine(telefone.Home, "verso.png");
            // The bytes only need to exist as files; their content is never checked on the server.
            File.WriteAllBytes(frente, new byte[] { 1, 2, 3 });
            File.WriteAllBytes(verso, new byte[] { 4, 5, 6 });

            Assert.EndsWith("alert Login: Favor informar uma imagem para a frente do documento [Ok]", telefone.Fazer("tap ENVIAR"));
            Assert.EndsWith("sheet Selecione:: Câmera | Fotos | Cancelar", telefone.Fazer("answer Ok", "tap image 1"));
            Assert.Contains("image 1 " + frente, telefone.Fazer("photo " + frente, "answer Fotos"));
            Assert.EndsWith("alert Login: Favor informar uma imagem para o verso do documento [Ok]", telefone.Fazer("tap ENVIAR"));
            // Choosing Câmera hands back the staged photo just as Fotos does.
            Assert.Contains("image 2 " + verso, telefone.Fazer("answer Ok", "photo " + verso, "tap image 2", "answer Câmera"));

            // An error page that is not JSON, or an answer of false, is no success.
            desvio.Responder("Doc");
            Assert.EndsWith("alert Documentação: Bad Gateway [Ok]", telefone.Fazer("tap ENVIAR"));
            desvio.Responder("Doc", 200, "false", "application/json");
            Assert.EndsWith("alert Documentação: Não foi possível enviar o documento. Tente novamente. [Ok]", telefone.Fazer("answer Ok", "tap ENVIAR"));
            // A failed send leaves the account status at 2.
            Assert.Equal(2, servidor.Post("Usuario/Login3", new { medico.Celular, Senha = "" }).GetProperty("StatusConta").GetInt32());
            desvio.Responder(null);

            Assert.EndsWith("alert Documentação: Documento enviado com sucesso. [Ok]", telefone.Fazer("answer Ok", "tap ENVIAR"));
            Assert.StartsWith("== CONVERSAS", telefone.Fazer("answer Ok"));
            Assert.Equal(3, servidor.Post("Usuario/Login3", new { medico.Celular, Senha = "" }).GetProperty("StatusConta").GetInt32());
        }

        [Fact]
        public void ProsseguirSemEnviarAbreAsConversas()
        {
            using var telefone = new Telefone(servidor);
            telefone.Entrar(servidor.NovoMedico("Caetano Veloso", status: 2));

            // The skip button needs no images to leave this screen.
            Assert.StartsWith("== CONVERSAS", telefone.Fazer("tap PROSSEGUIR SEM ENVIAR"));
        }
    }
}
