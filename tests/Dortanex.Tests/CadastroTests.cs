/*
 * Exercises the registration form by sending text commands to a Telefone and reading its rendered
 * screen, then checks the result on the shared Servidor. Where server failures are needed, a
 * Desvio stands between phone and server and overrides one route at a time.
 */
using System;
using Xunit;

namespace Dortanex.Tests
{
    /// <summary>
    /// xUnit hands every class in the App collection the same Servidor and runs those classes one
    /// at a time, so data created here stays on that server for later tests.
    /// </summary>
    [Collection("App")]
    public class CadastroTests
    {
        readonly Servidor servidor;

        public CadastroTests(Servidor servidor)
        {
            this.servidor = servidor;
        }

        [Fact]
        public void OMedicoSeCadastraERecebeOCodigo()
        {
            // Ticks modulo ten million appends up to seven digits, so ticks ending in 1234567 give
            // 21971234567, a number unlikely to be registered already.
            var celular = "2197" + DateTime.Now.Ticks % 10000000;
            using var telefone = new Telefone(servidor);

            telefone.Fazer("type Nome = Rita Lee", "type DDD + Número = " + celular, "type Email = rita@example.com", "type CRM = 4321", "pick Estado = RJ", "tap CADASTRAR");

            Assert.StartsWith("== CONFIRMAÇÃO", telefone.Tela);
            Assert.Matches(@"^\d+$", servidor.Codigo(celular));
            Assert.Equal("Rita Lee", servidor.Post("Usuario/Login3", new { Celular = celular, Senha = "" }).GetProperty("NomeCompleto").GetString());
        }

        [Fact]
        public void CadaCampoQueFaltaTemSuaMensagemENomePerdeOsDigitos()
        {
            using var telefone = new Telefone(servidor);

            // Each tap stops at the first empty field in form order, and the alert is answered
            // with Ok before the next step.
            Assert.EndsWith("alert Login: Favor informar o nome completo [Ok]", telefone.Fazer("tap CADASTRAR"));
            telefone.Fazer("answer Ok", "type Nome = Ana 2 Lima3 ");
            Assert.EndsWith("alert Login: Favor informar o número do celular [Ok]", telefone.Fazer("tap CADASTRAR"));
            // Digits in the name are dropped but the spaces around them are kept, so two spaces
            // remain between the words and no trailing space shows.
            Assert.Contains("entry Nome: Ana  Lima\n", telefone.Tela);
            telefone.Fazer("answer Ok", "type DDD + Número = 11 4444-0000");
            Assert.EndsWith("alert Login: Favor informar o seu email [Ok]", telefone.Fazer("tap CADASTRAR"));
            telefone.Fazer("answer Ok", "type Email = ana@example.com");
            Assert.EndsWith("alert Login: Favor informar o seu CRM [Ok]", telefone.Fazer("tap CADASTRAR"));
            telefone.Fazer("answer Ok", "type CRM = 999");
            Assert.EndsWith("alert Login: Favor informar o estado do seu CRM [Ok]", telefone.Fazer("tap CADASTRAR"));
            telefone.Fazer("answer Ok", "pick Estado = BA", "network off");
            Assert.EndsWith("alert Sem Conexão: Seu aparelho está sem conexão, verifique e tente novamente [Ok]", telefone.Fazer("tap CADASTRAR"));
        }

        [Fact]
        public void UmNumeroJaCadastradoMostraAMensagemDoServidor()
        {
            var medico = servidor.NovoMedico("Gal Costa");
            using var desvio = new Desvio(servidor);
            using var telefone = new Telefone(servidor, desvio.Api);

            telefone.Fazer("type Nome = Outra Pessoa", "type DDD + Número = " + medico.Celular, "type Email = outra@example.com", "type CRM = 1", "pick Estado = SP", "tap CADASTRAR");

            Assert.EndsWith("alert Cadastro: Este número de celular já está cadastrado. Entre pelo login. [Ok]", telefone.Tela);
            Assert.Contains("button CADASTRAR\n", telefone.Fazer("answer Ok"));

            // An error with no ExceptionMessage, or not JSON, is no registration either.
            desvio.Responder("Usuario/Cadastro2", 500, Desvio.ErroSemMensagem, "application/json");
            Assert.EndsWith("alert Cadastro: Internal Server Error [Ok]", telefone.Fazer("tap CADASTRAR"));
            desvio.Responder("Usuario/Cadastro2");
            // Responder given only a route makes that route answer with a non-JSON error page,
            // which the app shows by its reason phrase.
            Assert.EndsWith("alert Cadastro: Bad Gateway [Ok]", telefone.Fazer("answer Ok", "tap CADASTRAR"));
        }
    }
}
