/*
 * Filters for listing a client's purchases, adding date, product, class and supplier criteria to
 * the standard search contract.
 */
namespace GalraRo.Cliente.Contratos
{
    using System;
    using System.Collections.Generic;
    using Comum.Contratos;

    public class ListarComprasContract : PesquisaPadraoContract
    {
        #region Properties

        /// <summary>
        /// A non-nullable int, so it is always sent (0 when unset), while the other filters are
        /// optional.
        /// </summary>
        public int CodigoCliente { get; set; }

        /// <summary>
        /// Products can be filtered both through this list and through the single CodigoProduto
        /// below.
        /// </summary>
        public IList<string> CodigosProdutos { get; set; }

        public DateTime? DataFinal { get; set; }

        public DateTime? DataInicial { get; set; }

        public string CodigoProduto { get; set; }

        public string ReferenciaProduto { get; set; }

        public string DescricaoProduto { get; set; }

        public string ClasseProduto { get; set; }

        public int? CodigoFornecedor { get; set; }

        #endregion Properties
    }
}
