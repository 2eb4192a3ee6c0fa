using GalraRo.Comum;
using GalraRo.Core;
using GalraRo.Core.Enums;
using GalraRo.Core.Exceptions;
using GalraRo.Data;
using GalraRo.Entidades.Cliente;
using GalraRo.Entidades.Comum;
using GalraRo.Entidades.Empresa;
using GalraRo.Entidades.Financeiro;
using GalraRo.Entidades.Fornecedor;
using GalraRo.Entidades.Transporte;
using GalraRo.Fiscal;
using GalraRo.Spring.Data;
using System.Collections.Generic;
using GalraRo.Domain.Orcamento.Entities.Integracao;
using GalraRo.Domain.Orcamento.Entities.Fiscal.NotaFiscal;

namespace GalraRo.Entidades.Fiscal.NotaFiscal
{
    /// <summary>
    /// Classe abstrata de cabeçalho da nota fiscal
    /// </summary>
    /// <typeparam name="T">Herança para nota de entrada ou saída</typeparam>
    /// <typeparam name="R">Repositório de nota de entrada ou saída</typeparam>
    public abstract class NotaFiscal<T, R> : DomainBaseRepository<T, R> where R : class, IRepositoryBase<T>
    {
        /// <summary>
        /// Obtém ou define o Cfop.
        /// </summary>
        /// <value>
        /// Se for saida, o Cfop pode mudar por UF do cliente
        /// </value>
        public virtual Cfop Cfop { get; set; }

        /// <summary>
        /// Obtém ou define a chave sefaz utilizado na consulta da NFe
        /// </summary>
        public virtual string ChaveNFe { get; set; }

        /// <summary>
        /// Obtém ou define o cliente.
        /// </summary>
        /// <value>
        /// Utilizado só para nota de saída
        /// </value>
        public virtual Cliente.Cliente Cliente { get; set; }

        /// <summary>
        /// Obtém ou define o código.
        /// </summary>
        /// <value>
        /// Número da ordem da nota.
        /// </value>
        public virtual int Codigo { get; set; }

        /// <summary>
        /// Obtém ou define o código de origem.
        /// </summary>
        public virtual int OidDocumentoOrigem { get; set; }

        /// <summary>
        /// Obtém ou define se está confirmada.
        /// </summary>
        public virtual bool Confirmada { get; set; }

        /// <summary>
        /// Obtém ou define o cpf/cnpf.
        /// </summary>
        /// <value>
        /// Armazena o CPF ou o CNPJ do cliente/fornecedor
        /// </value>
        public virtual string CpfCnpj { get; set; }

        /// <summary>
        /// Obtém ou define as contas a pagar.
        /// </summary>
        public virtual IList<ContaPagar> ContasPagar { get; set; }

        /// <summary>
        /// Obtém ou define as contas a receber.
        /// </summary>
        public virtual IList<ContaReceber> ContasReceber { get; set; }

        /// <summary>
        /// Obtém ou define a data cancelamento.
        /// </summary>
        public virtual System.DateTime? DataCancelamento { get; set; }

        /// <summary>
        /// Obtém ou define a data emissao.
        /// </summary>
        public virtual System.DateTime? DataEmissao { get; set; }

        /// <summary>
        /// Obtém ou define a descrição do tipo de frete.
        /// </summary>
        public virtual string DescricaoTipoFrete { get { return EnumHelper.GetItemDescription(typeof(TipoFrete), this.TipoFrete.ToString()); } }

        /// <summary>
        /// Obtém ou define o fornecedor.
        /// </summary>
        public virtual Fornecedor.Fornecedor Fornecedor { get; set; }

        /// <summary>
        /// Obtém ou define o código da filial.
        /// </summary>
        public virtual string CodigoFilial { get; set; }

        /// <summary>
        /// Obtém ou define o objeto filial
        /// </summary>
        public virtual FilialOrcamento Filial { get; set; }

        /// <summary>
        /// Obtém ou define a hierarquia tipo operação utilizada no cancelamento.
        /// </summary>
        public virtual string HierarquiaTpO { get; set; }

        /// <summary>
        /// Obtém ou define o nome do fornecedor.
        /// </summary>
        /// <value>
        /// Provisório ---> não usar muito este campo, pq ele será preenchido com o fornecedor associado
        /// </value>
        public virtual string NomeFornecedor { get { return this.Fornecedor != null ? this.Fornecedor.Nome : null; } }

        /// <summary>
        /// Obtém ou define o nome cliente.
        /// </summary>
        /// <value>
        /// Utilizado apenas em notas de entrada caso não tenha a tabela de cliente disponível
        /// </value>
        public virtual string NomeCliente { get; set; }

        /// <summary>
        /// Obtém ou define o número.
        /// </summary>
        public virtual string Numero { get; set; }

        /// <summary>
        /// Obtém ou define observação.
        /// </summary>
        public virtual string Observacao { get; set; }

        /// <summary>
        /// Obtém ou define observação nf entrada.
        /// </summary>
        public virtual string ObservacaoNFEntrada { get; set; }

        /// <summary>
        /// Obtém ou define a série.
        /// </summary>
        public virtual string Serie { get; set; }

        /// <summary>
        /// Obtém ou define a situação da nf eletronica
        /// </summary>
        public virtual SituacaoNFe SituacaoNFe { get; set; }

        /// <summary>
        /// Obtém ou define o tipo.
        /// </summary>
        public virtual TipoNotaFiscal Tipo { get; set; }

        /// <summary>
        /// Obtém ou define o tipo do frete.
        /// </summary>
        public virtual string TipoFrete { get; set; }

        /// <summary>
        /// Obtém ou define o tipo da operacao.
        /// </summary>
        public virtual TipoOperacao TipoOperacao { get; set; }

        /// <summary>
        /// Obtém ou define a transportadora.
        /// </summary>
        public virtual Transportadora Transportadora { get; set; }

        /// <summary>
        /// Obtém ou define a transportadora redespacho.
        /// </summary>
        public virtual Transportadora TransportadoraRedespacho { get; set; }

        /// <summary>
        /// Obtém ou define o valor do desconto.
        /// </summary>
        public virtual double ValorDesconto { get; set; }

        /// <summary>
        /// Obtém ou define o valor do frete.
        /// </summary>
        public virtual double ValorFrete { get; set; }

        /// <summary>
        /// Obtém ou define o valor do seguro.
        /// </summary>
        public virtual double ValorSeguro { get; set; }

        /// <summary>
        /// Obtém ou define o valor total.
        /// </summary>
        public virtual double ValorTotal { get; set; }

        /// <summary>
        /// Obtém ou define o Controle Integração.
        /// </summary>
        public virtual IList<ControleIntegracao> ControleIntegracao { get; set; }

        /// <summary>
        /// Obtém ou define o Controle Integração.
        /// </summary>
        public virtual IList<ControleIntegracao> IntegracaoOperacaoRetornoNotaVenda { get; set; }

        /// <summary>
        /// Obtém ou define o modelo.
        /// </summary>
        public virtual string Modelo { get; set; }

        /// <summary>
        /// Define ou retorna o deposito da nota fiscal
        /// </summary>
        public virtual Deposito Deposito { get; set; }

        /// <summary>
        /// Define ou retorna A integracao com o estoque 
        /// caso a operacao de entrada ou saida estiverem configuradas para lancar estoque
        /// </summary>
        public virtual EstoqueNotaLogOperacaoEntradaSaida IntegracaoComEstoque { get; set; }

        /// <summary>
        /// Define ou retora as operações efetuadas durante a operação de conferencia de uma nota de entrada
        /// </summary>
        public virtual IList<LogOperacaoEntradaSaida> LogOperacoesConferencia { get; set; }

        /// <summary>
        /// Kept as an int rather than a bool, so any value other than the expected flags is passed
        /// through unchanged.
        /// </summary>
        public virtual int AguardandoConferencia { get; set; }

        /// <summary>
        /// Retorna ou define a uf do cliente ou do fornecedor 
        /// dependendo da nota sendo de saida o cliente sendo de entrada o fornecedor
        /// </summary>
        public virtual string UnidadeFederativa { get; set; }

        /// <summary>
        /// Define ou retorna que a nota foi enviada para integração
        /// </summary>
        public virtual bool Integrado { get; set; }

        /// <summary>
        /// Define ou retorna que a nota integra com a contabilidade
        /// </summary>
        public virtual bool IntegraContabilidade { get; set; }

        /// <summary>
        /// Define ou retorna que a nota integra com o livro fiscal
        /// </summary>
        public virtual bool IntegraLivroFiscal { get; set; }

        /// <summary>
        /// Define ou retora o número do pedido associado,
        /// por ínterim, apenas para operações eCommerce.
        /// </summary>
        public virtual int NumeroOrdemVinculado { get; set; }

        /// <summary>
        /// Flag only; no calculation in this class reads it.
        /// </summary>
        public virtual bool IcmsSobreIpi { get; set; }

        #region IMPORTAÇÃO

        /// <summary>
        /// The three fields in this region are plain values with no link to the Cfop entity or the
        /// TipoNotaFiscal enum above, and nothing here keeps them in step.
        /// </summary>
        public virtual string CodigoCFOP { get; set; }

        public virtual string CodigoFilTransf { get; set; }

        public virtual int TipoNF { get; set; }

        #endregion IMPORTAÇÃO

        public virtual string NumeroESerie
        {
            // Throws if Numero or Serie is null, since Trim is called on both. Example: Numero
            // "000000/000123" and Serie "1 " give "000000/000123/1".
            get { return Numero.Trim() + "/" + Serie.Trim(); }
        }

        /// <summary>
        /// Salva ou atualiza uma nota fiscal.
        /// </summary>
        public override void SaveOrUpdate()
        {
            // Base rule: a note must already carry its order number before saving. Subclasses such
            // as the outgoing note assign it first and only then reach this check.
            if (this.Codigo == 0) throw new DomainLayerException("Para inserir nota é necessário obter o novo número de ordem antes.");
            // Runs before the base save so the columns it fills are never written as null.
            CarregarColunasNotNull();
            base.SaveOrUpdate();
            // Flushes right away so the insert or update reaches the database inside the current
            // call instead of waiting for the session to end.
            this.Flush();
        }

        /// <summary>
        /// Replaces nulls with empty strings for columns that the shown code treats as required.
        /// Overrides must call this base version so these fields stay filled.
        /// </summary>
        protected virtual void CarregarColunasNotNull()
        {
            if (CpfCnpj == null) CpfCnpj = string.Empty;
            if (NomeCliente == null) NomeCliente = string.Empty;
        }
    }
}
