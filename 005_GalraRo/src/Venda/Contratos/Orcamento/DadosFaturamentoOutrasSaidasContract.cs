/*
 * Billing options for other outgoing movements: lists of deposits and fiscal messages to choose
 * from, the chosen deposit and tax message codes, and flags for a taxed operation and for goods
 * with return.
 */
using GalraRo.Core;
using GalraRo.Empresa.Contratos;
using System.Collections.Generic;

namespace GalraRo.Venda.Contratos.Orcamento
{
    public class DadosFaturamentoOutrasSaidasContract : ContractBase
    {
        public IList<DepositoContract> Depositos { get; set; }

        public IList<MensagemFiscalContract> Mensagens { get; set; }

        public string CodigoDepositoDestino { get; set; }

        public string CodigoMensagemTributaria { get; set; }

        public bool OperacaoTributada { get; set; }

        public bool MercadoriaComRetorno { get; set; }
    }
}
