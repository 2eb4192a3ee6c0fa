/*
 * Requests release of a budget's pending issues, carrying delivery dates, the identifier, the
 * inconsistency list, a reason, a password and flags for errors, pending issues and questions.
 * AprovacaoCreditoContract beside it holds three credit release passwords.
 */
using GalraRo.Core;
using System;
using System.Collections.Generic;

namespace GalraRo.Venda.Contratos.Orcamento
{
    public class LiberarPendenciasOrcamentoContract : ContractBase
    {
        public DateTime? DataMarcadaEntrega { get; set; }
        public DateTime? DataPrevisaoEntrega { get; set; }
        public string IdentificadorOrcamento { get; set; }
        public IList<TipoInconsistenciaContract> Inconsistencias { get; set; }
        public string MotivoLiberacaoPendencia { get; set; }
        public bool ObrigatorioInformarMotivoLiberacaoPendencias { get; set; }
        public bool PossuiErros { get; set; }
        public bool PossuiPendencias { get; set; }
        public bool PossuiPerguntas { get; set; }
        public string SenhaLiberacaoPendencia { get; set; }
        /// <summary>
        /// Typed double here, while LiberarPendenciasSalvarOrcamentoContract types it as int.
        /// </summary>
        public double SequencialAlteracao { get; set; }
    }

	/// <summary>
	/// Does not derive ContractBase, unlike the contract above.
	/// </summary>
	public class AprovacaoCreditoContract
	{
		public string SenhaLiberacaoBloqueio { get; set; }
		public string SenhaLiberacaoMaiorAtraso { get; set; }
		public string SenhaLiberacaoLimite { get; set; }
	}
}
