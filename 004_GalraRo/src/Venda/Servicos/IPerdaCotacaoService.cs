/*
 * Declares the WCF service contract for lost quotations. It has one listing driven by a filter
 * contract and two operations keyed by an identificadorOrcamento string. The registration
 * operation also receives the selected items as a list of ints. Every operation declares
 * GenericFaultException as its typed fault.
 */
using GalraRo.Core;
using GalraRo.Data.Pagging;
using GalraRo.Venda.Contratos.CotacoesPerdidas;
using GalraRo.Venda.Contratos.Orcamento;
using GalraRo.Venda.Contratos.Orcamento.PerdaCotacao;
using System.Collections.Generic;
using System.ServiceModel;
using GalraRo.Core.Services.Exceptions;

namespace GalraRo.Venda.Servicos
{
    [ObjectMap("PerdaCotacaoService")]
    [ServiceContract]
    public interface IPerdaCotacaoService
    {
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        PageMessage<CotacaoPerdidaContract> ListarCotacoesPerdidas(FiltrosCotacaoPerdidaContract filtrosCotacaoPerdidaContract);

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        RegistrarPerdaCotacaoContract RegistrarCotacoesPerdidasPorOrcamento(string identificadorOrcamento, List<int> itenSelecionados);

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        ItensTotaisOrcamentoContract SalvarRegistroPerdaCotacao(string identificadorOrcamento, SalvarRegistroPerdaCotacaoContract registroPerdaCotacao);
    }
}
