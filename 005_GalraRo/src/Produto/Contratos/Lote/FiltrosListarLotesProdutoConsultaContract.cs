using GalraRo.Comum.Contratos;


namespace GalraRo.Produto.Contratos.Lote
{
    /// <summary>
    /// Filter for the lot query of one product in one branch.
    /// </summary>
    public class FiltrosListarLotesProdutoConsultaContract :  PesquisaPadraoContract
    {
        /// <summary>
        /// Códgigo do Produto
        /// </summary>
        public string CodigoProduto { get; set; }

        /// <summary>
        /// Filial da consulta
        /// </summary>
        public string Filial { get; set; }

    }
}
