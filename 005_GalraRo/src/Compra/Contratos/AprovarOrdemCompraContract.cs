namespace GalraRo.Compra.Contratos
{
    public class AprovarOrdemCompraContract
    {
        /// <summary>
        /// Each request carries a single order Oid.
        /// </summary>
        public int Oid { get; set; }//Códigos da Compras Selecionadas

        public int UsuarioId { get; set; }//Usuario Selecionado para as aprovações
    }
}
