/*
 * Assembles a quote's carrier and freight data by reading it from the Fenix integration object
 * bound to the quote. One method opens an invoke context on the current Fenix session over the
 * quote's dynamic instance. It reads values from the main carrier, redispatch carrier, freight and
 * address sub-objects and from the quote itself, then returns them as one TransportadoraOrcamento.
 */
namespace GalraRo.Venda.Repositorios.Orcamento
{
    using GalraRo.Entidades.Transporte;
    using GalraRo.Entidades.Venda.Orcamento;
    using GalraRo.Integracao.Fenix;
    using GalraRo.Repositorios.Venda.Orcamento;

    public partial class OrcamentoRepository : RepositoryBase, IOrcamentoRepository
    {
        public TransportadoraOrcamento ObterTransportadora(Entidades.Venda.Orcamento.Orcamento orcamento)
        {
            // Every read happens inside this using block, so the result is fully built before the
            // context is disposed.
            using (InvokeContext fnxOrcamento = new InvokeContext(FenixSession.GetCurrent(true), orcamento.DynamicInstance, true))
            {
                // The redispatch code is read first because it decides the redispatch branch: a
                // null or empty code leaves TransportadoraRedespacho null, and that carrier's name
                // is never read.
                string codigoRedespacho = fnxOrcamento.Read(i => i.ObterCodigo(), i => i.oTransportadoraRedespacho);

                // Only the main carrier gets TipoTransportadora. The two observation fields come
                // straight from the quote instance, not from a sub-object.
                return new TransportadoraOrcamento
                {
                    Transportadora = new Transportadora
                    {
                        Codigo = fnxOrcamento.Read(i => i.ObterCodigo(), i => i.oTransportadora),
                        Nome = fnxOrcamento.Read(i => i.ObterNome(), i => i.oTransportadora),
                        TipoTransportadora = fnxOrcamento.Read(i => i.ObterTipoTransportadora(), i => i.oTransportadora)
                    },
                    TransportadoraRedespacho = string.IsNullOrEmpty(codigoRedespacho) ? null : new Transportadora
                    {
                        Codigo = codigoRedespacho,
                        Nome = fnxOrcamento.Read(i => i.ObterNome(), i => i.oTransportadoraRedespacho)
                    },
                    TipoFrete = fnxOrcamento.Read(i => i.ObterTipo(), i => i.oFrete),
                    ClassificacaoFrete = fnxOrcamento.Read(i => i.ObterClassificacao(), i => i.oFrete),
                    ValorCustoFrete = fnxOrcamento.Read(i => i.ObterValorCusto(), i => i.oFrete),
                    HabilitaEdicaoCustoFrete = fnxOrcamento.Read(i => i.HabilitarEdicaoCustoFrete(), i => i.oFrete),
                    CustoFretePendente = fnxOrcamento.Read(i => i.ObterCustoFretePendente(), i => i.oFrete),
                    CodigoRoteiroEntrega = fnxOrcamento.Read(i => i.ObterRoteiroEntrega(), i => i.oEndereco),
                    ObservacaoNF = fnxOrcamento.Read(i => i.cObservacaoNF),
                    ObservacaoOrcamento = fnxOrcamento.Read(i => i.cObservacaoOrcamento)
                };
            }
        }
    }
}
