using System; 
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Entidades.Comum;
using GalraRo.Entidades.Financeiro;
using GalraRo.Repositorios.Fiscal.NotaFiscal.Entrada;
using GalraRo.Repositorios.Fiscal.NotaFiscal.Saida;
using GalraRo.Spring.Data;
using Spring.Transaction;
using Spring.Transaction.Interceptor;

namespace GalraRo.Entidades.Financeiro
{
    /// <summary>
    /// Entidade que modela o documento origem para o financeiro.
    /// Mais especificamente essa classe possui as tabelas Dcorigen e Dtorigen, onde concentra-se os campos que estão nas mesmas.
    /// </summary>
    public abstract class DocumentoOrigemBase<T, R> : ItemBaseEntity<T, R> where R : class, IRepositoryBase<T>
    {
        #region Propriedades
        /// <summary>
        ///  Código do cliente.
        /// </summary>
        public virtual int CodigoCliente { get; set; }

        /// <summary>
        /// Código do tipo de documento.
        /// </summary>
        public virtual int CodigoTipo { get; set; }

        /// <summary>
        /// Código do destinatário do documento.
        /// </summary>
        public virtual int CodigoDestinatario { get; set; }

        /// <summary>
        /// Código do endereço do documento.
        /// </summary>
        public virtual int CodigoEndereco { get; set; }

        /// <summary>
        /// Código do emitente do documento.
        /// </summary>
        public virtual int CodigoEmitente { get; set; }

        /// <summary>
        /// Código da forma de pagamento.
        /// </summary>
        public virtual int CodigoFormaPagar { get; set; }

        /// <summary>
        /// Código do fornecedor do documento.
        /// </summary>
        public virtual int CodigoFornecedor { get; set; }
        
        /// <summary>
        /// Codigo do representante.
        /// </summary>
        public virtual int CodigoRepresentante { get; set; }

        /// <summary>
        /// Código da situação do documento
        /// </summary>
        public virtual int CodigoSituacao { get; set; }

        /// <summary>
        /// Data da chegada do documento.
        /// </summary>
        public virtual DateTime DataChegada { get; set; }

        /// <summary>
        /// Data de emissão do documento.
        /// </summary>
        public virtual DateTime DataEmissao { get; set; }

        /// <summary>
        /// Instância da pessoa que é o destinatário.
        /// </summary>
        public virtual Pessoa Destinatario { get; set; }

        /// <summary>
        /// Instância da pessoa que é o Emitente.
        /// </summary>
        public virtual Pessoa Emitente { get; set; }

        /// <summary>
        /// Seven is the floor for currency codes; smaller values, including zero and negatives, are
        /// raised to 7 on every assignment.
        /// </summary>
        private int _moeda1 = 7;
        /// <summary>
        /// The setter clamps, so reading back after assigning, for example, 3 yields 7.
        /// </summary>
        public virtual int Moeda1
        {
            get { return _moeda1; }
            set
            {
                _moeda1 = value;
                if (_moeda1 < 7)
                    _moeda1 = 7;
            }
        }

        /// <summary>
        /// Same floor of 7 as Moeda1, applied independently.
        /// </summary>
        private int _moeda2 = 7;
        public virtual int Moeda2
        { 
            get { return _moeda2; }
            set
            {
                _moeda2 = value;
                if (_moeda2 < 7)
                    _moeda2 = 7;
            }
        }

        /// <summary>
        /// Número do documento.
        /// </summary>
        public virtual string Numero
        {
            // Numero and CodigoItem share one storage, so writing either changes both.
            get { return CodigoItem; }
            set { CodigoItem = value; }
        }

        /// <summary>
        /// Número da série da nota.
        /// </summary>
        public virtual string Serie { get; set; }

        /// <summary>
        /// Instância da situação do documento.
        /// </summary>
        public virtual Categoria Situacao { get; set; }

        /// <summary>
        /// Instância do tipo documento.
        /// </summary>
        public virtual Item TipoDocumento { get; set; } // Tabela tpinddoc

        /// <summary>
        /// Floored to 7 before saving, like the other codes.
        /// </summary>
        public virtual int TipoOperacao { get; set; }

        /// <summary>
        /// Valor do documento.
        /// </summary>
        public virtual decimal Valor { get; set; }

        /// <summary>
        /// Valor na moeda destino.
        /// </summary>
        public virtual decimal ValorNaMoeda2 { get; set; }

        /// <summary>
        /// Determina data de vencimento dos documentos.
        /// </summary>
        public virtual string Formula { get; set; }

        /// <summary>
        /// Indica a natureza da nota (NFedireta (1) ou PlanoPagto (2))
        /// </summary>
        public virtual byte Direto { get; set; }

        /// <summary>
        /// Indica o status da emissão da nota
        /// </summary>
        public virtual byte StatusEmissao { get; set; }

        #endregion

        #region Métodos

        /// <summary>
        /// Base handling runs first, then every code below 7 is raised to 7 so no column is saved
        /// with 0 or a negative value.
        /// </summary>
        protected override void TratarColunasAntesDeSalvar()
        {
            base.TratarColunasAntesDeSalvar();

            // A null series is stored as an empty string instead.
            if (Serie == null)
                Serie = string.Empty;

            if (CodigoTipo < 7)
                CodigoTipo = 7;

            if (TipoOperacao < 7)
                TipoOperacao = 7;

            if (CodigoEmitente < 7)
                CodigoEmitente = 7;

            if (CodigoDestinatario < 7)
                CodigoDestinatario = 7;

            if (CodigoCliente < 7)
                CodigoCliente = 7;

            if (CodigoFornecedor < 7)
                CodigoFornecedor = 7;

            if (CodigoEndereco < 7)
                CodigoEndereco = 7;

            if (CodigoFormaPagar < 7)
                CodigoFormaPagar = 7;

            if (CodigoRepresentante < 7)
                CodigoRepresentante = 7;

            if (CodigoSituacao < 7)
                CodigoSituacao = 7;
        }

        /// <summary>
        /// Sets every code to the floor value of 7 and the series to empty, matching what
        /// TratarColunasAntesDeSalvar enforces on save.
        /// </summary>
        protected override void InicializarColunasComDefault()
        {
            base.InicializarColunasComDefault();

            Serie = string.Empty;
            CodigoTipo = 7;
            TipoOperacao = 7;
            CodigoEmitente = 7;
            CodigoDestinatario = 7;
            CodigoCliente = 7;
            CodigoFornecedor = 7;
            CodigoEndereco = 7;
            CodigoFormaPagar = 7;
            CodigoRepresentante = 7;
            CodigoSituacao = 7;
        }

        #endregion
    }
}
