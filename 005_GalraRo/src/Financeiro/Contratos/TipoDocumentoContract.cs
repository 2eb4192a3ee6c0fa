/*
 * Document type with internal and public codes. Descricao is mapped from Nome and Tipo from
 * OidSuper. It also carries cash and term installment limits, a customer-block flag, an internal
 * name and a Cielo LIO transaction id.
 */
using GalraRo.Core;
using GalraRo.Core.Reflection;
using Newtonsoft.Json;

namespace GalraRo.Financeiro.Contratos
{
    public class TipoDocumentoContract : ContractBase
    {
        public int Cid { get; set; }
        public int Codigo { get; set; }

        /// <summary>
        /// The source's Nome becomes Descricao.
        /// </summary>
        [Map("Nome")]
        public string Descricao { get; set; }

        /// <summary>
        /// The source's OidSuper becomes Tipo.
        /// </summary>
        [Map("OidSuper")]
        public int Tipo { get; set; }

        public int TipoParcela { get; set; }

        /// <summary>
        /// Whole-number minimum and maximum for cash installments, and a minimum for term ones.
        /// </summary>
        public int QuantidadeMinimaParcelaVista { get; set; }

        public int QuantidadeMaximaParcelaVista { get; set; }

        public int QuantidadeMinimaParcelaPrazo { get; set; }

        public bool TipoDocumentoBloqueadoParaCliente { get; set; }

        public virtual string NomeInterno { get; set; }

        public int OidTransacaoCieloLio { get; set; }
    }
}
