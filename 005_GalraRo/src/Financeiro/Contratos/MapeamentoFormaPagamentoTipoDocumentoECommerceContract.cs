/*
 * Maps an e-commerce platform's payment document name to a document type or card administrator id.
 * It also holds cash and term installment limits. The raw double limits and the cash flag are
 * hidden from JSON. Public get-only int and bool properties computed from them are serialized
 * instead, so the JSON carries whole numbers and booleans.
 */
using System;
using Newtonsoft.Json;

namespace GalraRo.Financeiro.Contratos
{
    public class MapeamentoFormaPagamentoTipoDocumentoECommerceContract
    {
        public int Id { get; set; }
        
        public int OidPlataforma { get; set; }

        public string NomeDocumentoIntegrador { get; set; }

        /// <summary>
        /// A single id that can hold either a document type or a card administrator id.
        /// </summary>
        public int OidTipoDocumentoOuAdmCartao { get; set; }

        public int? OidTipoDocumento { get; set; }

        public int? OidFormaDePagar { get; set; }

        /// <summary>
        /// An int flag read by AVista, where only 1 counts as cash.
        /// </summary>
        [JsonIgnore]
        public int PagamentoAVista { get; set; }

        /// <summary>
        /// Stored as doubles and exposed as ints by the Cartao properties below.
        /// </summary>
        [JsonIgnore]
        public double MinimoParcelasAVista { get; set; }

        [JsonIgnore]
        public double MaximoParcelasAVista { get; set; }

        [JsonIgnore]
        public double MinimoParcelasAPrazo { get; set; }

        [JsonIgnore]
        public double MaximoParcelasAPrazo { get; set; }

        [JsonIgnore]
        public double ParcelasFP { get; set; }

        /// <summary>
        /// True whenever OidTipoDocumento has a value, and false when it is null; OidFormaDePagar
        /// is not checked.
        /// </summary>
        public bool AdministradoraCartao
        {
            get
            {
                return OidTipoDocumento.HasValue;
            }
        }

        /// <summary>
        /// Only the value 1 gives true; 0, 2 or any other value gives false.
        /// </summary>
        public bool AVista
        {
            get
            {
                return PagamentoAVista == 1;
            }
        }

        /// <summary>
        /// Convert.ToInt32 rounds a double to the nearest whole number, and halves go to the even
        /// neighbour: 2.5 gives 2, 3.5 gives 4, 2.4 gives 2. A value outside the int range throws
        /// OverflowException.
        /// </summary>
        public int MinimoParcelasAVistaCartao
        {
            get
            {
                return Convert.ToInt32(MinimoParcelasAVista);
            }
        }

        /// <summary>
        /// Same rounding applied to MaximoParcelasAVista.
        /// </summary>
        public int MaximoParcelasAVistaCartao
        {
            get
            {
                return Convert.ToInt32(MaximoParcelasAVista);
            }
        }

        /// <summary>
        /// Same rounding applied to MinimoParcelasAPrazo.
        /// </summary>
        public int MinimoParcelasAPrazoCartao
        {
            get
            {
                return Convert.ToInt32(MinimoParcelasAPrazo);
            }
        }

        /// <summary>
        /// Same rounding applied to MaximoParcelasAPrazo.
        /// </summary>
        public int MaximoParcelasAPrazoCartao
        {
            get
            {
                return Convert.ToInt32(MaximoParcelasAPrazo);
            }
        }

        /// <summary>
        /// Same rounding applied to ParcelasFP; for example, 6.0 gives 6.
        /// </summary>
        public int NumeroParcelasFormaPagamento
        {
            get
            {
                return Convert.ToInt32(ParcelasFP);
            }
        }
    }
}
