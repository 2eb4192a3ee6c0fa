using System;
using System.Collections.Generic;
using GalraRo.Data;
using GalraRo.Entidades.Comum;
using GalraRo.Fiscal;
using GalraRo.Repositorios.Comum;
using GalraRo.Repositorios.Fiscal.NotaFiscal;
using GalraRo.Repositorios.Fiscal.NotaFiscal.Entrada;
using GalraRo.Spring.Data;
using Spring.Transaction.Interceptor;
using JsonIgnoreAttribute = Newtonsoft.Json.JsonIgnoreAttribute;
using System.Data;
using GalraRo.Entidades.Fiscal.NotaFiscal.Saida;
using GalraRo.Repositorios.Fiscal.NotaFiscal.Saida;
using GalraRo.Repositorios.Financeiro;
using GalraRo.Core.Reflection;
using GalraRo.Entidades.Financeiro;
using GalraRo.Entidades.Venda;
using GalraRo.Spring;

namespace GalraRo.Entidades.Fiscal.NotaFiscal.Entrada
{
    /// <summary>
    /// Entidade de Nota Fiscal de Entrada. (Compra)
    /// </summary>
    public class NotaFiscalEntrada : NotaFiscal<NotaFiscalEntrada, INotaFiscalEntradaRepository>
    {
        #region Propriedades

        /// <summary>
        /// Código do fornecedor da nota fiscal.
        /// </summary>
        public virtual int OidFornecedor { get; set; }

        /// <summary>
        /// CPF/CNPJ do destinatario/remetente da nota fiscal.
        /// </summary>
        public override string CpfCnpj
        {
            // Prefers the customer's document number and falls back to the supplier's when the
            // customer is null or has an empty number.
            get
            {
                // Cliente is read twice, so both reads must see the same instance for the fallback
                // test to match the value returned.
                return !string.IsNullOrEmpty(this.Cliente?.CpfCnpj) ? this.Cliente?.CpfCnpj : this.Fornecedor?.CnpjCpf;
            }
        }

        /// <summary>
        /// Nome do destinatario/remetente da nota fiscal.
        /// </summary>
        public override string NomeCliente
        {
            // Unlike CpfCnpj, there is no supplier fallback here, so a note with only a supplier
            // returns null.
            get { return this.Cliente?.Nome; }
        }

        /// <summary>
        /// Data de chegada da nota fiscal de entrada.
        /// </summary>
        public virtual DateTime? DataChegada { get; set; }

        /// <summary>
        /// Valor da despesa inclusa na nota.
        /// </summary>
        public virtual double ValorDespesaInclusa { get; set; }

        /// <summary>
        /// Itens da nota fiscal eletrônica.
        /// </summary>
        public virtual IList<ItemNotaFiscalEntrada> Itens { get; set; }

        /// <summary>
        /// Obtem a instância da nota fiscal de saida correspondente a devolução da nota fiscal de entrada atual.
        /// </summary>
        private NotaFiscalSaida _notaDevolvida;
        /// <summary>
        /// Read-only; the value comes from the repository whenever the backing field is null.
        /// </summary>
        public virtual NotaFiscalSaida NotaDevolvida
        {
            // The backing field is never assigned in this class, so each read can query the
            // repository again using the current Codigo.
            get => _notaDevolvida ?? ObterNotaDevolucao(Codigo);
        }

        /// <summary>
        /// Nota fiscal de saída referenciada.
        /// </summary>
        public virtual NotaFiscalSaida NotaFiscalSaida { get; set; }

        /// <summary>
        /// Situacao da devolução.
        /// </summary>
        public virtual SituacaoDevolucao SituacaoDevolucao { get; set; }

        /// <summary>
        /// Número da conferência de lote.
        /// </summary>
        public virtual int NumeroListaConferencia { get; set; }

        /// <summary>
        /// Identificador do tipo de criação da nota de entrada.
        /// </summary>
        public virtual FlagCriacaoNotaFiscal FlagCriacao { get; set; }

        /// <summary>
        /// Situação de conferência referete ao lote
        /// </summary>
        public virtual SituacaoConferenciaLoteNotaFiscalEntrada SituacaoLote { get; set; }

        /// <summary>
        /// Itens de nota fiscal de saída devolvidos.
        /// </summary>
        public virtual IList<ItemNotaFiscalSaida> ItensDevolvidos { get; set; }

        #endregion

        #region Métodos

        /// <summary>
        /// Converte os itens da lista para a primeira unidade dos produtos.
        /// </summary>
        public virtual void ConverterItensParaPrimeiraUnidadeProduto()
        {
            // Throws if Itens is null; an empty list does nothing.
            foreach (var item in Itens)
                item.ObterPrimeiraUnidadeProduto();
        }

        /// <summary>
        /// Chama o método de repositório para retornar a instância da nota de devolução com base
        /// na primeira ordem de item da nota.
        /// </summary>
        private NotaFiscalSaida ObterNotaDevolucao(int codigoNotaFiscalEntrada)
        {
            // Looks up the return note through the first item order of the given entry note, so an
            // entry note with no items may return null.
            return Repository.ObterNotaDevolucaoPrimeiroItem(codigoNotaFiscalEntrada);
        }

        /// <summary>
        /// Salva ou atualiza o objeto no banco de dados.
        /// </summary>
        [Transaction(System.Data.IsolationLevel.ReadUncommitted)]
        public override void SaveOrUpdate()
        {
            //gera numero da nota
            if (Codigo == 0)
            {
                // New numbers come from the outgoing invoice order sequence, so entry and outgoing
                // notes share one number space.
                Codigo = NotaFiscalSaida.Repository.ObterNovoNumeroOrdem();
                // Pads to the twelve-character column, e.g. 1234 becomes "000000001234".
                Numero = Codigo.ToString().PadLeft(12, '0'); //tamanho campo
                // Splits after six digits, e.g. "000000001234" becomes "000000/001234". Codes over
                // twelve digits cannot occur for an int, so both substrings are always in range.
                Numero = Numero.Substring(0, 6) + "/" + Numero.Substring(6);
            }

            // Runs after numbering, so defaults are filled once Codigo and Numero are final.
            CarregarColunasNotNull();

            // Only items with NumeroOrdemNota 0 are treated as new and get the note's header
            // fields; items already linked keep their values.
            foreach (var i in Itens)
            {
                if (i.NumeroOrdemNota == 0)
                {
                    i.NotaFiscal = this;
                    i.NumeroOrdemNota = Codigo;
                    i.NumeroNota = Numero;
                    i.Serie = Serie;
                    // The arrival date is copied as is, so a note without it leaves the item's
                    // date empty.
                    i.DataChegada = DataChegada;
                    i.CodigoFilial = CodigoFilial;
                }
            }
            // Items must be linked before the base save so they persist with the note's Codigo.
            base.SaveOrUpdate();
            //Evitar disparo de exception, por fk, caso o chamador não de flush
            Flush();
        }

        /// <summary>
        /// Only delegates to the base implementation.
        /// </summary>
        protected override void CarregarColunasNotNull()
        {
            base.CarregarColunasNotNull();
        }

        #endregion
    }
}
