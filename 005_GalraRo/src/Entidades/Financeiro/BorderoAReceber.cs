namespace GalraRo.Entidades.Financeiro
{
    /// <summary>
    /// Entidade de Bordero de contas a receber.
    /// </summary>
    public class BorderoAReceber
    {
        /// <summary>
        /// codigo
        /// </summary>
        public virtual int Codigo { get; set; }
    }
}
