/*
 * Serves financial operations on a sales budget's installments as a WCF service that creates one
 * instance per call. Each method first loads the budget by its identifier with Orcamento.Obter.
 * Update methods then delegate the change to the budget entity and convert the updated entity into
 * a response contract. Listing methods query the budget repository with the loaded entity and
 * convert the list it returns. A null list from the repository is returned as null, not as an
 * empty list.
 */
using GalraRo.Core;
using GalraRo.Core.Enums;
using GalraRo.Core.Exceptions;
using GalraRo.Data.Pagging;
using GalraRo.Entidades.Venda.Orcamento;
using GalraRo.Financeiro;
using GalraRo.Financeiro.Contratos;
using GalraRo.Financeiro.Contratos.Parcelamento;
using GalraRo.Venda.Contratos.Orcamento.Financeiro.Parcelamento;
using GalraRo.Venda.Contratos.Orcamento.Financeiro.Parcelamento.PlanoPagamento;
using System.Collections.Generic;
using System.Linq;
using GalraRo.Repositorios.Venda.Orcamento;
using GalraRo.Spring.Data;
using System.ServiceModel;
using Spring.Transaction;
using System.Data;
using Spring.Transaction.Interceptor;
using comercial = GalraRo.Entidades.Financeiro;

namespace GalraRo.Venda.Servicos
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerCall,
                   AddressFilterMode = AddressFilterMode.Any)]
    public class FinanceiroOrcamentoService : IFinanceiroOrcamentoService
    {
        public AtualizarParcelaContract AtualizarParcela(string identificadorOrcamento, ParcelaContract parcela)
        {
            var orcamento = Orcamento.Obter(identificadorOrcamento);

            // Only a value above the budget total is refused, and the refusal happens before any
            // change. With ValorTotal 500, an installment of 500 is accepted and one of 500.01
            // throws.
            if (orcamento.ValorTotal < parcela.Valor)
            {
                throw new DomainLayerException("Valor não pode ser maior que o valor do orçamento.");
            }

            orcamento.AtualizarParcela(parcela);

            return orcamento.Transform<AtualizarParcelaContract>();
        }

        /// <summary>
        /// Unlike AtualizarParcela, this method makes no comparison with the budget total before
        /// delegating to the entity.
        /// </summary>
        public AtualizarParcelaContratoContract AtualizarParcelaContrato(string identificadorOrcamento, ParcelaContract parcela)
        {
            var orcamento = Orcamento.Obter(identificadorOrcamento);

            orcamento.AtualizarParcelaContrato(parcela);

            return orcamento.Transform<AtualizarParcelaContratoContract>();
        }

        /// <summary>
        /// Returns the same contract type as ExcluirParcelas, so callers can handle both results
        /// the same way.
        /// </summary>
        public ExcluirParcelasContract IgualarParcelasPrazo(string identificadorOrcamento)
        {
            var orcamento = Orcamento.Obter(identificadorOrcamento);

            orcamento.IgualarParcelasPrazo();

            return orcamento.Transform<ExcluirParcelasContract>();
        }

        public ExcluirParcelasContract ExcluirParcelas(string identificadorOrcamento, IList<ParcelaContract> parcelas)
        {
            var orcamento = Orcamento.Obter(identificadorOrcamento);

            orcamento.ExcluirParcelas(parcelas);

            return orcamento.Transform<ExcluirParcelasContract>();
        }

        public IList<ContaPortadoraContract> ListarContasPortadoras(string identificadorOrcamento)
        {
            var orcamento = Orcamento.Obter(identificadorOrcamento);
            // The repository is reached through the fully qualified DomainBase generic. It
            // receives the loaded budget entity, not the identifier.
            var list = GalraRo.Spring.Data.DomainBase<Orcamento, IOrcamentoRepository, GalraRo.Regras.Venda.Orcamento.IOrcamentoRules>.Repository.ListarContasPortadoras(orcamento);

            // The explicit null check behaves like the ?. used by the other listing methods: a
            // null list gives null.
            return list != null ? GalraRo.Core.TransformExtensions.TransformList<ContaPortadoraContract>(list) : null;
        }

        /// <summary>
        /// When tipoParcela is omitted, null is passed on to the repository unchanged.
        /// </summary>
        public IList<TipoDocumentoContract> ListarTiposDocumentoParaEdicao(string identificadorOrcamento, TipoParcela? tipoParcela = null)
        {
            var orcamento = Orcamento.Obter(identificadorOrcamento);
            var list = GalraRo.Spring.Data.DomainBase<Orcamento, IOrcamentoRepository, GalraRo.Regras.Venda.Orcamento.IOrcamentoRules>.Repository.ListarTiposDocumentoParaEdicao(orcamento, tipoParcela);

            return list?.TransformList<TipoDocumentoContract>();
        }

        public IList<TipoParcelaContract> ListarTiposParcelas(string identificadorOrcamento)
        {
            var orcamento = Orcamento.Obter(identificadorOrcamento);
            var list = GalraRo.Spring.Data.DomainBase<Orcamento, IOrcamentoRepository, GalraRo.Regras.Venda.Orcamento.IOrcamentoRules>.Repository.ListarTiposParcelas(orcamento);

            // Each enum value becomes a contract whose Codigo is its integer value. Its Descricao
            // is looked up through EnumHelper by the enum member's name.
            return list?.Select(t => new TipoParcelaContract
            {
                Codigo = (int)t,
                Descricao = EnumHelper.GetItemDescription(typeof(TipoParcela), t.ToString())
            }).ToList();
        }

        public TipoDocumentoContract ObterTipoDocumento(string identificadorOrcamento)
        {
            var orcamento = Orcamento.Obter(identificadorOrcamento);
            var result = orcamento.ObterTipoDocumento();

            return result?.Transform<TipoDocumentoContract>();
        }

        /// <summary>
        /// Returns the remaining installment value computed by the budget entity, with no contract
        /// conversion.
        /// </summary>
        public double ObterValorRestanteParcela(string identificadorOrcamento)
        {
            var orcamento = Orcamento.Obter(identificadorOrcamento);
            return orcamento.ObterValorRestanteParcela();
        }
    }
}
