/*
 * Open documents of a client with their totals; two totals are derived from the stored ones.
 */
namespace GalraRo.Cliente.Contratos
{
    using Core;
    using System.Collections.Generic;

    public class PesquisarDocumentosAbertoContract : ContractBase
    {
        #region Properties

        public IList<DocumentoContract> Documentos { get; set; }
        public double TotalCreditos { get; set; }
        public double TotalDescontos { get; set; }
        public double TotalDocumentoAVencer { get; set; }
        public double TotalDocumentoVencido { get; set; }
        public double TotalEncargos { get; set; }
        public double TotalFinal { get; set; }
        /// <summary>
        /// Read-only and recomputed on each read. Example: TotalDocumentoAVencer 200 and
        /// TotalDocumentoVencido 50 give TotalSubtotal 250; with TotalEncargos 10, TotalGeral is
        /// 260.
        /// </summary>
        public double TotalGeral { get { return TotalSubtotal + TotalEncargos; } }
        public double TotalSubtotal { get { return TotalDocumentoAVencer + TotalDocumentoVencido; } }
        public double TotalValorDocumento { get; set; }

        #endregion Properties
    }
}
