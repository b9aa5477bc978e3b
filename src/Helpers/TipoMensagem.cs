namespace Dortanex.Helpers
{
    /// <summary>
    /// Kind of a chat message, sent as TipoMensagemID; numbered explicitly from 1 like
    /// CadastroStatus.
    /// </summary>
    public enum TipoMensagem
    {
        Mensagem = 1,
        Image = 2
    }
}
