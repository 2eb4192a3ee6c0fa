using System;
using System.Data;
using GalraRo.Domain.Orcamento.Interfaces.Repositories.Venda.Orcamento;
using GalraRo.Entidades.Comum;
using GalraRo.Financeiro;
using GalraRo.Spring.Data;
using Spring.Transaction.Interceptor;

namespace GalraRo.Domain.Orcamento.Entities.Venda
{
    /// <summary>
    /// Instalment of a sales order. The constructor fills every string with empty and every numeric
    /// id with a fixed default, so a new instance carries no nulls in those columns.
    /// </summary>
    [System.Serializable]
    public class ParcelaPedidoVenda : DomainBaseRepository<ParcelaPedidoVenda, IParcelaPedidoVendaRepository>
    {
        public ParcelaPedidoVenda()
        {
            this.Tpo = string.Empty;
            this.CodigoBarra = string.Empty;
            this.CodigoFilial = string.Empty;
            this.NumeroDocumento = string.Empty;
            this.ComplementoDocumento = string.Empty;
            // Tpo, NumeroDocumento and ComplementoDocumento are set a second time here with the
            // same value; removing either assignment changes nothing.
            this.Tpo = string.Empty;
            this.NumeroDocumento = string.Empty;
            this.ComplementoDocumento = string.Empty;
            // New instalments default to product ("P"); set "S" for a service item.
            this.TipoItem = "P";
            // The Oid fields below all start at 7 rather than 0, so a caller that leaves them
            // unset saves 7, not an empty reference.
            OidCarenciaParcela = 7;
            NumeroPedido = 0;
            OidLocalPortador = 7;
            OidContaPortadora = 7;
            OidTipoAprovacao = 7;
            OidTipoDeDocumento = 7;
            OidCliente = 7;
            OidPrevisaoFluxo = 7;
            NumeroParcelas = 0D;
            ValorParcela = 0D;
            Valor = 0D;
            SeguroEmpresa = 0D;
            SeguroFinanceira = 0D;
            Carencia = 0;
        }
        //itemnota
        public virtual int Item { get; set; }
        //numped
        public virtual int NumeroPedido { get; set; }
        //vencimen
        public virtual DateTime? Vencimento { get; set; }
        //valor
        public virtual double Valor { get; set; }
        //tpo
        public virtual string Tpo { get; set; }
        //codfilial
        public virtual string CodigoFilial { get; set; }
        // rodape se diferenca de valor
        public virtual int NumeroOrdem { get; set; }
        // parametro entrega ou servico
        public virtual TipoParcela Tipo { get; set; }
        //numdocto
        public virtual string NumeroDocumento { get; set; }
        //c-tip-dcmt
        public virtual Categoria TipoDocumento { get; set; }
        //c-itm
        public virtual Item Documento { get; set; }
        //acompnumdocto
        public virtual string ComplementoDocumento { get; set; }

        //codporta
        public virtual int OidLocalPortador { get; set; }

        //codctaporr
        public virtual int OidContaPortadora { get; set; }

        //nroparcel
        public virtual double NumeroParcelas { get; set; }

        //valparcel
        public virtual double ValorParcela { get; set; }

        //cod-tpdoc
        public virtual int OidTipoDeDocumento { get; set; }

        //C-CLI
        public virtual int OidCliente { get; set; }

        //PSEQ-FLXO-CX
        public virtual int OidPrevisaoFluxo { get; set; }

        //campo para guardar a CP que é gerada de uma pedido
        public virtual int? OidDocumentoOrigem { get; set; }
        //data do recebimento
        public virtual DateTime? Recebido { get; set; }
        //Seguro Empresa
        public virtual double SeguroEmpresa { get; set; }
        //Seguro Financeira
        public virtual double SeguroFinanceira { get; set; }
        //Recebe documento de entrega
        public virtual bool? RecebeDocumentoEntrega { get; set; }
        //TAC Empresa
        public virtual double? TacEmpresa { get; set; }
        //TAC Financeira
        public virtual double? TacFinanceira { get; set; }
        //Fator financeira
        public virtual double? FatorFinanceira { get; set; }
        //Fator empresa
        public virtual double? FatorEmpresa { get; set; }
        //Carência Parcela
        public virtual int? OidCarenciaParcela { get; set; }
        //Tem Promoção
        public virtual bool? TemPromocao { get; set; }
        //Valor Recebido
        public virtual double? ValorRecebido { get; set; }
        //Armanezar informações do cheque (OemConstantes.INFOCHEQUE)
        public virtual string InfoCheque { get; set; }
        //Data que o pagamento foi estornado
        public virtual DateTime? DataEstorno { get; set; }
        //Número da propsota da TRS
        public virtual string PropostaTRS { get; set; }
        //Aprovação da TRS
        public virtual string AprovacaoTRS { get; set; }
        //Status da proposta da TRS
        //Campo para substituir o antigo "EnviadaParaTRS"
        public virtual string StatusPropostaTRS { get; set; }
        //Tipo de Aprovação (OID)
        public virtual int? OidTipoAprovacao { get; set; }
        //Grupo de Aprovação
        public virtual string GrupoAprovacao { get; set; }
        //Nome do arquivo do carné da TRS
        public virtual string ArquivoCarneTRS { get; set; }
        //Nome do arquivo de retorno do boleto da TRS
        public virtual string ArquivoRetornoTRS { get; set; }
        //Valor Previsto = ValorPrevistoLiquido
        public virtual double? ValorPrevistoLiquido { get; set; }
        //Valor Previsto = valorPrevistoMoeda2
        public virtual double? ValorPrevistoMoeda2 { get; set; }
        //Valor Previsto = valorPrevistoTx
        public virtual decimal? ValorPrevistoTX { get; set; }
        //código de barras
        public virtual string CodigoBarra { get; set; }
        public virtual string CnpjEmitente { get; set; }
        public virtual string NomeEmitente { get; set; }
        public virtual int Carencia { get; set; }
        public virtual DateTime? DataPropostaTRS { get; set; }

        public virtual string CodigoFilialRecebimento { get; set; }
        public virtual int? ItemPai { get; set; }
        public virtual int? OidContratoServico { get; set; }
        public virtual int? NumeroContratoServico { get; set; }

        // P - Produto
        // S - Serviço
        public virtual string TipoItem { get; set; }
        public virtual string UUID { get; set; }

        /// <summary>
        /// Runs in a Spring transaction at read-uncommitted, so the highest item read for numbering
        /// can include rows other transactions have not committed.
        /// </summary>
        [Transaction(IsolationLevel.ReadUncommitted)]
        public override void SaveOrUpdate()
        {
            // Only an item of zero or less is numbered; it becomes the repository's highest item
            // plus one, e.g. 41 gives 42. Two saves that read the same maximum get the same
            // number.
            if (Item <= 0)
                Item = Repository.ObterMaiorItem() + 1;

            // Flush right after saving so the row is written to the database before the next call
            // reads the highest item again.
            base.SaveOrUpdate();
            base.Flush();
        }
    }
}
