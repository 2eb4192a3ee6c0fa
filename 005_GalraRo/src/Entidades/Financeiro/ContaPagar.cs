using System;
using GalraRo.Comum;
using GalraRo.Data;
using GalraRo.Entidades.Comum;
using GalraRo.Repositorios.Comum;
using GalraRo.Repositorios.Financeiro;
using GalraRo.Spring.Data;
using Spring.Transaction.Interceptor;

namespace GalraRo.Entidades.Financeiro
{
    /// <summary>
    /// Classe que modela a entidade de Conta a pagar.
    /// </summary>
    [Serializable]
    public class ContaPagar : DocumentoOrigemBase<ContaPagar, IContaPagarRepository>
    {
        #region Construtores

        /// <summary>
        /// The parameterless constructor is kept for the mapping layer and Serializable.
        /// </summary>
        public ContaPagar()
        {
        }

        #endregion Constructors

        #region Propriedades

        /// <summary>
        /// Descrição do Pagamento.
        /// </summary>
        public virtual string Descricao { get { return Nome; } set { Nome = value; } } 

        /// <summary>
        /// Código do OrigemBase que vincula o objeto.
        /// </summary>
        public virtual int OidDocumentoOrigem { get; set; }

        /// <summary>
        /// Situação da previsão.
        /// </summary>
        public virtual SituacaoPrevisao SituacaoPrevisao { get; set; }

        /// <summary>
        /// Código da situação da previsão.
        /// </summary>
        public virtual int CodigoSituacaoPrevisao { get; set; }

        /// <summary>
        /// Instância do tipo de vencimento.
        /// </summary>
        public virtual Categoria TipoVencimento { get; set; }
        /// <summary>
        /// Código do tipo de vencimento.
        /// </summary>
        public virtual int OidTipoVencimento { get; set; }
        /// <summary>
        /// Data de pagamento.
        /// </summary>
        public virtual DateTime? DataPagamento { get; set; }
        /// <summary>
        /// Data de de vencimento.
        /// </summary>
        public virtual DateTime DataVencimento { get; set; }
        /// <summary>
        /// Valor do pagamento.
        /// </summary>
        public virtual decimal ValorPago { get; set; }
        /// <summary>
        /// Código do grupo de borderô a pagar.
        /// </summary>
        public virtual int OidGrupoDeBorderoAPagar { get; set; }

        /// <summary>
        /// Código interno.
        /// </summary>
        public virtual string CodigoInterno { get; set; }
        /// <summary>
        /// Código de barra.
        /// </summary>
        public virtual string CodigoDeBarra { get; set; }
        /// <summary>
        /// Programação da conta a pagar.
        /// </summary>
        public virtual DateTime? Programacao { get; set; }
        /// <summary>
        /// Código do portador.
        /// </summary>
        public virtual int OidPortador { get; set; }
        #endregion

        #region Métodos

        /// <summary>
        /// Gera um novo objeto com os atributos passados para atributos da classe.
        /// </summary>
        /// <param name="origem">
        /// Objeto de origem que abastece o objeto da classe.
        /// </param>
        /// <returns>
        /// Retorna nova instância da classe.
        /// </returns>
        public virtual ContaPagar GerarNovoObjeto(ContaPagar origem)
        {
            // Copies field by field into a fresh instance; the identifier is not copied, so the
            // result saves as a new row. Referenced objects such as Destinatario and Situacao are
            // shared, not cloned.
            ContaPagar retorno = new ContaPagar
                                     {
                                         OidDocumentoOrigem = origem.OidDocumentoOrigem,
                                         SituacaoPrevisao = origem.SituacaoPrevisao,
                                         CodigoSituacaoPrevisao = origem.CodigoSituacaoPrevisao,
                                         TipoVencimento = origem.TipoVencimento,
                                         OidTipoVencimento = origem.OidTipoVencimento,
                                         DataPagamento = origem.DataPagamento,
                                         DataVencimento = origem.DataVencimento,
                                         ValorPago = origem.ValorPago,
                                         OidGrupoDeBorderoAPagar = origem.OidGrupoDeBorderoAPagar,
                                         CodigoInterno = origem.CodigoInterno,
                                         CodigoDeBarra = origem.CodigoDeBarra,
                                         Programacao = origem.Programacao,
                                         OidPortador = origem.OidPortador,

                                         //Sobre DocumentoOrigemBase
                                         CodigoTipo = origem.CodigoTipo,
                                         CodigoCliente = origem.CodigoCliente,
                                         CodigoDestinatario = origem.CodigoDestinatario,
                                         CodigoEndereco = origem.CodigoEndereco,
                                         CodigoEmitente = origem.CodigoEmitente,
                                         CodigoFormaPagar = origem.CodigoFormaPagar,
                                         CodigoFornecedor = origem.CodigoFornecedor,
                                         CodigoRepresentante = origem.CodigoRepresentante,
                                         CodigoSituacao = origem.CodigoSituacao,
                                         DataChegada = origem.DataChegada,
                                         DataEmissao = origem.DataEmissao,
                                         Destinatario = origem.Destinatario,
                                         Emitente = origem.Emitente,
                                         Moeda1 = origem.Moeda1,
                                         Moeda2 = origem.Moeda2,
                                         Numero = origem.Numero,
                                         Serie = origem.Serie,
                                         Situacao = origem.Situacao,
                                         TipoDocumento = origem.TipoDocumento,
                                         TipoOperacao = origem.TipoOperacao,
                                         Valor = origem.Valor,
                                         ValorNaMoeda2 = origem.ValorNaMoeda2,
                                         Formula = origem.Formula,
                                         Direto = origem.Direto,
                                         StatusEmissao = origem.StatusEmissao,
                                         Nome = origem.Nome,
                                         CodigoItem = origem.CodigoItem,
                                         Observacao = origem.Observacao
                                     };

            // Moeda1 and Moeda2 pass through their setters, so values below 7 come back as 7.
            return retorno;
        }

        /// <summary>
        /// CID is set before the base handling. Any value of 7 or less, including 0, becomes 143.
        /// </summary>
        protected override void TratarColunasAntesDeSalvar()
        {
            // This runs before base.TratarColunasAntesDeSalvar, so the base already sees the
            // payable's CID.
            if (CID <= 7)
                CID = 143;
            base.TratarColunasAntesDeSalvar();
            // A null barcode is stored as an empty string.
            CodigoDeBarra = CodigoDeBarra ?? string.Empty;

            if (OidGrupoDeBorderoAPagar < 7)
                OidGrupoDeBorderoAPagar = 7;

            if (OidDocumentoOrigem < 7)
                OidDocumentoOrigem = 7;

            if (OidPortador < 7)
                OidPortador = 7;

            if (OidTipoVencimento < 7)
                OidTipoVencimento = 7;

            // Runs after the floor, so an unset or low code equal to 7 takes the category's code
            // when that code is above 7. An explicit code above 7 is never overwritten.
            if ((OidTipoVencimento == 7) && (TipoVencimento != null) && (TipoVencimento.Codigo > 7))
                OidTipoVencimento = TipoVencimento.Codigo;
        }

        /// <summary>
        /// Cleans the columns, stamps the database time, saves, then flushes.
        /// </summary>
        public override void SaveOrUpdate()
        {
            TratarColunasAntesDeSalvar();
            // CID is already raised to 143 in TratarColunasAntesDeSalvar, so this only repeats
            // that guarantee.
            if (CID == 0)
                CID = 143;
            // Uses the database clock, so the timestamp does not depend on the application
            // server's clock.
            AtualizadoEm = Repository.ObterDataHoraBancoDeDados();

            // Whether the base save runs the column handling again cannot be seen here; running it
            // twice leaves the same values.
            base.SaveOrUpdate();
            //Evitar disparo de exception, por fk, caso o chamador não de flush
            Flush();
        }
        #endregion Methods
    }
}
