/*
 * Explicit values start at 1, so the default value 0 matches no named member.
 */
namespace Dortanex.Helpers
{
    public enum CadastroStatus
    {
        ConfirmacaoToken = 1,
        EnviarDocumento = 2,
        AprovacaoDocumento = 3,
        Validado = 4,
        Expirado = 5,
        Bloqueado = 6
    }
}
