namespace GalraRo.Infrastructure.Data.Contratos.Vendas
{
    /// <summary>
    /// Class id (CID) of the Item created for a promotion.
    /// </summary>
    public enum ItemClasse
    {
        Promocao = 150
    }

    /// <summary>
    /// Scope given to an Item at its creation (the delivery address scope every other creation uses).
    /// </summary>
    public enum ItemOrigem
    {
        Criacao = 7
    }

    /// <summary>
    /// Station recorded as approver/canceller of an authorized item.
    /// </summary>
    public enum EstacaoRegistro
    {
        Central = 1
    }
}
