/*
 * Covers the code confirmation screen that a doctor with status 1 reaches, including failed checks
 * and resends by email and SMS. Servidor.Codigo reads the codes the server sent, and its enviados
 * argument gives how many codes have been sent to that number by then.
 */
using Xunit;

namespace Dortanex.Tests
{
    [Collection("App")]
    public class ConfirmacaoTests
    {
        readonly Servidor servidor;

        public ConfirmacaoTests(Servidor servidor)
        {
            this.servidor = servidor;
        }

        [Fact]
        public void OCodigoConfirmaOCadastroEPodeSerReenviado()
        {
            var medico = servidor.NovoMedico("Tom Jobim", status: 1);
            using var desvio = new Desvio(servidor);
            using var telefone = new Telefone(servidor, desvio.Api);
            telefone.Entrar(medico);

            Assert.EndsWith("alert Validação: Favor informar o Código de Validação [Ok]", telefone.Fazer("tap VALIDAR"));
            telefone.Fazer("answer Ok", "type Código de validação = 0");
            Assert.EndsWith("alert Validação: Código de validação incorreto. Confira o código recebido e tente novamente. [Ok]", telefone.Fazer("tap VALIDAR"));

            // An error page that is not JSON shows the HTTP reason, for the check and both resends.
            desvio.Responder("Usuario/ConfirmaToken");
            Assert.EndsWith("alert Validação: Bad Gateway [Ok]", telefone.Fazer("answer Ok", "tap VALIDAR"));
            desvio.Responder("Usuario/ReenviarTokenPorEmail");
            Assert.EndsWith("alert Validação: Bad Gateway [Ok]", telefone.Fazer("answer Ok", "tap REENVIAR CÓDIGO POR EMAIL"));
            desvio.Responder("Usuario/ReenviarToken");
            Assert.EndsWith("alert Validação: Bad Gateway [Ok]", telefone.Fazer("answer Ok", "tap REENVIAR CÓDIGO POR SMS"));
            // Responder(null) clears the override so later requests reach the real server again.
            desvio.Responder(null);

            Assert.EndsWith("alert Validação: Pedido para reenvio por email efetuado. [Ok]", telefone.Fazer("answer Ok", "tap REENVIAR CÓDIGO POR EMAIL"));
            // The email code is looked up on the address made from the cellphone number, under the
            // EMAIL channel rather than SMS.
            Assert.Matches(@"^\d+$", servidor.Codigo(medico.Celular + "@example.com", "EMAIL"));
            Assert.EndsWith("alert Validação: Pedido para reenvio de SMS efetuado. [Ok]", telefone.Fazer("answer Ok", "tap REENVIAR CÓDIGO POR SMS"));

            // The registration's code, the login's resend and this one.
            telefone.Fazer("answer Ok", "type Código de validação = " + servidor.Codigo(medico.Celular, enviados: 3));
            // Submitting from the code field confirms just as VALIDAR does; with no documents sent
            // yet, the app moves on to account validation.
            Assert.StartsWith("== VALIDAÇÃO DA CONTA", telefone.Fazer("enter Código de validação"));
        }

        [Fact]
        public void QuemJaEnviouDocumentosVaiParaAsConversas()
        {
            var medico = servidor.NovoMedico("Vinicius de Moraes", status: 1);
            using var telefone = new Telefone(servidor);
            telefone.Entrar(medico);
            // The documents reach the server before the code is checked, so the confirmed account
            // goes straight on to the conversations.
            servidor.EnviarDocumentos(medico);

            // Two codes exist by now: the registration's and the one resent at login.
            telefone.Fazer("type Código de validação = " + servidor.Codigo(medico.Celular, enviados: 2));
            Assert.StartsWith("== CONVERSAS", telefone.Fazer("tap VALIDAR"));
        }
    }
}
