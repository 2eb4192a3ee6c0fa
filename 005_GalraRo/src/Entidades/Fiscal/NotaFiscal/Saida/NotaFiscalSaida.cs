using GalraRo.Comum;
using GalraRo.Core.Enums;
using GalraRo.Core.Exceptions;
using GalraRo.Entidades.Fiscal.NotaFiscal.Entrada;
using GalraRo.Entidades.Transporte;
using GalraRo.Entidades.Venda;
using GalraRo.Fiscal;
using GalraRo.Repositorios.Fiscal.NotaFiscal.Saida;
using GalraRo.Spring.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using Spring.Transaction.Interceptor;
using System.Data;
using GalraRo.Entidades.Cliente;
using GalraRo.Entidades.Empresa;
using GalraRo.Entidades.Fornecedor;

namespace GalraRo.Entidades.Fiscal.NotaFiscal.Saida
{
    /// <summary>
    /// Armazena os dados de uma nota fiscal de Saida.
    /// </summary>
    public class NotaFiscalSaida : NotaFiscal<NotaFiscalSaida, INotaFiscalSaidaRepository>
    {
        public virtual int NotaFiscalEmitida { get; set; }

        public virtual string BairroEntrega { get; set; }

        /// <summary>
        /// Obtém ou define cepEntrega.
        /// </summary>
        public virtual string CepEntrega { get; set; }

        /// <summary>
        /// Obtém ou define cidadeEntrega.
        /// </summary>
        public virtual string CidadeEntrega { get; set; }

        /// <summary>
        /// Obtém ou define a data de entrega.
        /// </summary>
        public virtual System.DateTime? DataEntrega { get; set; }

        /// <summary>
        /// Obtém ou define a data de saida.
        /// </summary>
        public virtual System.DateTime? DataSaida { get; set; }

        public virtual System.DateTime? DataVenda { get; set; }

        /// <summary>
        /// Obtém ou define a descricao do tipo de entrega.
        /// </summary>
        public virtual string DescricaoTipoEntrega { get { return EnumHelper.GetItemDescription(typeof(TipoEntrega), this.TipoEntrega.ToString()); } }

        /// <summary>
        /// Obtém ou define o histórico da expedição.
        /// </summary>
        public virtual IList<HistoricoExpedicao> HistoricoExpedicoes { get; set; }

        /// <summary>
        /// Obtém ou define logradouroEntrega.
        /// </summary>
        public virtual string LogradouroEntrega { get; set; }

        /// <summary>
        /// Obtém ou define o numero cupom.
        /// </summary>
        public virtual string NumeroCupom { get; set; }

        /// <summary>
        /// Obtém ou define observacaoPedido.
        /// </summary>
        public virtual string ObservacaoPedido { get; set; }

        /// <summary>
        /// Obtém ou define o pesoBruto.
        /// </summary>
        public virtual double PesoBruto { get { return Volumes?.Sum(v => v.PesoBruto) ?? 0; } }

        /// <summary>
        /// Obtém ou define o pesoLiquido.
        /// </summary>
        public virtual double PesoLiquido { get { return Volumes?.Sum(v => v.PesoLiquido) ?? 0; } }

        public virtual Pedido Pedido { get; set; }

        public virtual NotaFiscalEntrada NotaFiscalEntrada { get; set; }

        /// <summary>
        /// Obtém ou define o roteiroEntrega.
        /// </summary>
        public virtual RoteiroEntrega RoteiroEntrega { get; set; }

        /// <summary>
        /// Obtém ou define serieCupom.
        /// </summary>
        public virtual string SerieCupom { get; set; }

        /// <summary>
        /// Obtém ou define tipoEntrega.
        /// </summary>
        public virtual TipoEntrega TipoEntrega { get; set; }

        /// <summary>
        /// Obtém ou define ufEntrega.
        /// </summary>
        public virtual string UfEntrega { get; set; }

        /// <summary>
        /// Obtém ou define o link para a imagem do canhoto
        /// </summary>
        public virtual string LinkImagemCanhoto { get; set; }

        public virtual Venda.Venda Venda { get; set; }

        #region coleçoes

        public virtual IList<ItemNotaFiscalSaida> Itens { get; set; }

        public virtual IList<VolumeNotaFiscalSaida> Volumes { get; set; }

        #endregion coleçoes

        /// <summary>
        /// Obtém ou define a quantidade de volumes.
        /// </summary>
        public virtual int Volume { get { return Volumes?.Sum(v => v.Quantidade) ?? 0; } }

        public virtual int NumeroPedido { get; set; }

        public virtual int CodigoEnderecoEntrega { get; set; }

        public virtual int CodigoEnderecoCobranca { get; set; }

        public virtual int CodigoEnderecoFaturamento { get; set; }

        public virtual int OidCliente { get; set; }

        public virtual FlagCriacaoNotaFiscal FlagCriacao { get; set; }

        public virtual FilialOrcamento FilialTransferencia { get; set; }

        public virtual bool IntegraFaturamento { get; set; }

        public virtual decimal ValorNotaFiscalChegada { get; set; }

        public virtual decimal ValorIpi { get; set; }
        
        /// <summary>
        /// Chains to the base version first so the base required columns are filled too.
        /// </summary>
        protected override void CarregarColunasNotNull()
        {
            base.CarregarColunasNotNull();
            if (NumeroCupom == null) NumeroCupom = string.Empty;
            if (SerieCupom == null) SerieCupom = string.Empty;
        }

        /// <summary>
        /// Salva ou atualiza uma nota de saida.
        /// </summary>
        [Transaction(IsolationLevel.ReadUncommitted)]
        public override void SaveOrUpdate()
        {
            // New notes take the next order number from the repository before anything else, so
            // the base check on Codigo == 0 never fails here.
            if (Codigo == 0)
            {
                Codigo = Repository.ObterNovoNumeroOrdem();
                // Example: order 123 pads to "000000000123", then a slash is added after 6 digits
                // to give "000000/000123".
                Numero = Codigo.ToString().PadLeft(12, '0');
                Numero = Numero.Substring(0, 6) + "/" + Numero.Substring(6);
            }

            this.CarregarColunasNotNull();

            // Throws if Itens is null. Only items not yet linked (NumeroOrdemNota 0) get the
            // header values, so items that were already saved keep their stored copy.
            foreach (ItemNotaFiscalSaida item in Itens)
                if (item.NumeroOrdemNota == 0)
                {
                    item.NotaFiscal = this;
                    item.NumeroOrdemNota = Codigo;
                    item.NumeroNota = Numero;
                    item.Serie = Serie;
                    // Throws when DataEmissao is null and any new item is present; set the issue
                    // date before saving.
                    item.DataEmissao = DataEmissao.Value;
                    item.CodigoFilial = CodigoFilial;
                }

            // Goes through the base SaveOrUpdate, which fills the columns again and flushes; the
            // Flush after it repeats that.
            base.SaveOrUpdate();
            this.Flush();
        }
    }
}
