/*
 * Checks where a restart of the app lands, given the user it stored at the last login. The account
 * status picks the first screen, an expired account is warned first, and with no network the
 * stored user is used as it is. Reiniciar returns the screen text after the restart.
 */
using System.IO;
using Xunit;

namespace Dortanex.Tests
{
    [Collection("App")]
    public class InicioTests
    {
        readonly Servidor servidor;

        public InicioTests(Servidor servidor)
        {
            this.servidor = servidor;
        }

        [Fact]
        public void OUsuarioGuardadoEhLevadoPeloStatusAoIniciar()
        {
            var medico = servidor.NovoMedico("Clara Nunes", status: 1);
            using var telefone = new Telefone(servidor);
            Assert.StartsWith("== DORTANEX\nlabel Nome Completo", telefone.Tela);

            telefone.Entrar(medico);
            Assert.StartsWith("== CONFIRMAÇÃO", telefone.Reiniciar());

            // The registration's code and the login's resend.
            servidor.Confirmar(medico, enviados: 2);
            Assert.StartsWith("== VALIDAÇÃO DA CONTA", telefone.Reiniciar());

            servidor.EnviarDocumentos(medico);
            telefone.Fazer("push token tok-inicio");
            // Linhas counts the server's lines with this token text, so the count before the
            // restart can be compared with the one after; the restart must send the token exactly
            // once more.
            var enviados = servidor.Linhas($"TOKEN {medico.UsuarioUID}: tok-inicio", 1);
            Assert.StartsWith("== CONVERSAS", telefone.Reiniciar());
            Assert.Equal(enviados + 1, servidor.Linhas($"TOKEN {medico.UsuarioUID}: tok-inicio", enviados + 1));
        }

        [Fact]
        public void AContaExpiradaEhAvisadaAntesDeSeguir()
        {
            using var telefone = new Telefone(servidor);
            // Only the cellphone number is given; the other Medico fields stay null.
            telefone.Entrar(new Medico(null, null, Radiologistas.CelularExpirado, null));

            Assert.EndsWith("alert Atenção: Conta Expirada. Contate o suporte@support.example [Ok]", telefone.Reiniciar());
            Assert.StartsWith("== CONVERSAS", telefone.Fazer("answer Ok"));
        }

        [Fact]
        public void SemRedeUsaOUsuarioGuardadoEComErroDoServidorAvisa()
        {
            var medico = servidor.NovoMedico("Elis Regina");
            using var telefone = new Telefone(servidor);
            telefone.Entrar(medico);

            var offline = telefone.Reiniciar(offline: true);
            Assert.StartsWith("== CONVERSAS", offline);
            Assert.DoesNotContain("alert", offline);

            // A refusal with no body shows the HTTP reason phrase.
            Assert.EndsWith("alert Login: Not Found [Ok]", telefone.Reiniciar(api: servidor.Url + "/nada"));
        }
    }
}
