/*
 * Covers the login screen reached from the registration screen by its link, and where a doctor is
 * sent afterwards. A pending account is taken to confirmation and gets a fresh SMS, an account
 * with default status goes to the conversations, and failures keep the user on the form with an
 * alert.
 */
using Xunit;

namespace Dortanex.Tests
{
    [Collection("App")]
    public class LoginTests
    {
        readonly Servidor servidor;

        public LoginTests(Servidor servidor)
        {
            this.servidor = servidor;
        }

        [Fact]
        public void OMedicoEntraPeloCelularEEhLevadoPeloStatus()
        {
            var pendente = servidor.NovoMedico("Nara Leão", status: 1);
            using var telefone = new Telefone(servidor);

            Assert.StartsWith("== DORTANEX\nlabel Celular", telefone.Fazer("tap JÁ SOU CADASTRADO | ENTRAR"));
            // The SMS count before login, so the check below can demand exactly one more.
            var codigos = servidor.Linhas($"SMS {pendente.Celular}: ", 1);
            telefone.Fazer("type DDD + Número = " + pendente.Celular);
            Assert.StartsWith("== CONFIRMAÇÃO", telefone.Fazer("enter DDD + Número"));
            Assert.Equal(codigos + 1, servidor.Linhas($"SMS {pendente.Celular}: ", codigos + 1));

            using var outro = new Telefone(servidor);
            // NovoMedico without a status yields an account that logs straight into the
            // conversations.
            Assert.StartsWith("== CONVERSAS", outro.Entrar(servidor.NovoMedico("Maria Bethânia")));
        }

        [Fact]
        public void CelularVazioDesconhecidoErroDoServidorOuSemRedeNaoEntra()
        {
            using var desvio = new Desvio(servidor);
            using var telefone = new Telefone(servidor, desvio.Api);
            // Opens the login form, since the app starts on registration.
            telefone.Fazer("tap JÁ SOU CADASTRADO | ENTRAR");

            Assert.EndsWith("alert Login: Favor informar o número do celular [Ok]", telefone.Fazer("tap ENTRAR"));
            telefone.Fazer("answer Ok", "type DDD + Número = 99 0000-0001");
            // A well-formed number that has no account gets the not-found message.
            Assert.EndsWith("alert Login: Não encontramos o seu cadastro. Verifique o número informado e tente novamente. [Ok]", telefone.Fazer("tap ENTRAR"));

            // An error page that is not JSON, or JSON with no ExceptionMessage, shows the HTTP reason.
            desvio.Responder("Usuario/Login3");
            Assert.EndsWith("alert Login: Bad Gateway [Ok]", telefone.Fazer("answer Ok", "tap ENTRAR"));
            desvio.Responder("Usuario/Login3", 500, Desvio.ErroSemMensagem, "application/json");
            Assert.EndsWith("alert Login: Internal Server Error [Ok]", telefone.Fazer("answer Ok", "tap ENTRAR"));
            telefone.Fazer("answer Ok", "network off");
            Assert.EndsWith("alert Sem Conexão: Seu aparelho está sem conexão, verifique e tente novamente [Ok]", telefone.Fazer("tap ENTRAR"));
            // The link back opens the registration form even while offline.
            Assert.StartsWith("== DORTANEX\nlabel Nome Completo", telefone.Fazer("answer Ok", "tap NÃO SOU CADASTRADO | CADASTRAR"));
        }
    }
}
