/*
 * Models a product batch (lote): its code, branch, Bitola and Tonalidade, dates, quantities,
 * reservations, exits and situation, with Newtonsoft JSON names on the fields exchanged as JSON.
 * Most members are plain stored values. Three are derived: the manufacture date, the quantity
 * blocked for sale and the quantity available for sale. Identity rests on Codigo alone.
 * DefinirProximoLoteInterno builds the next internal batch code from the last one.
 */
using GalraRo.Repositorios.Produto.Lote;
using Newtonsoft.Json;
using GalraRo.Spring.Data;
using System;
using System.Collections.Generic;
using GalraRo.Comum;
using GalraRo.Core;
using GalraRo.Entidades.Comum;

namespace GalraRo.Entidades.Produto.Lote
{
    public class LoteProduto : DomainBaseNoRules<LoteProduto, ILoteProdutoRepository>
    {
        public virtual Item Bitola { get; set; }

        [JsonProperty("idlote")]
        public virtual int Codigo { get; set; }

        [JsonProperty("bitola")]
        public virtual string CodigoBitola { get; set; }

        [JsonProperty("filial")]
        public virtual string CodigoFilial { get; set; }

        [JsonProperty("tonalidade")]
        public virtual string CodigoTonalidade { get; set; }

        public virtual DateTime? Data { get; set; }

        public virtual DateTime? Validade { get; set; }

        public virtual DateTime? DataFabricacao
        {
            get
            {
                // Returns null when DataLote is null. Otherwise it returns only the date part of
                // DataLote, so a batch date with a time of day comes back at midnight.
                DateTime? dtFabricacao = null;
                try
                {
                    if (this.DataLote != null) dtFabricacao = DataLote.GetValueOrDefault().Date;
                }
                catch { }

                return dtFabricacao;
            }
        }

        public virtual int? ControleValidade { get; set; }

        [JsonProperty("datalote")]
        public virtual DateTime? DataLote { get; set; }

        public virtual Entidades.Empresa.FilialOrcamento Filial { get; set; }

        [JsonProperty("loteinterno")]
        public virtual string LoteInterno { get; set; }

        [JsonProperty("lote")]
        public virtual string Nome { get; set; }

        [JsonProperty("nomebitola")]
        public virtual string NomeBitola { get; set; }

        [JsonProperty("nometonalidade")]
        public virtual string NomeTonalidade { get; set; }

        public virtual bool LoteVencido { get; set; }

        public virtual bool PermiteVendaLote { get; set; }

        public virtual Produto Produto { get; set; }

        public virtual double Quantidade { get; set; }

        public virtual double QuantidadeBloqueadoVenda
        {
            get
            {
                double qtde = 0;
                // A blocked batch counts its whole QuantidadeSaidaLote as blocked. Any other
                // situation counts nothing as blocked.
                if (this.Situacao == SituacaoLote.Bloqueado) qtde = this.QuantidadeSaidaLote;
                return qtde;
            }
        }

        [JsonProperty("qtdedisponivel")]
        public virtual double QuantidadeDisponivel { get; set; }

        public virtual double QuantidadeDisponivelVenda
        {
            get
            {
                // Example for a batch that is not blocked: QuantidadeSaidaLote 10 and
                // QuantidadeReservaLote 3 give 10 - 3 - 0 = 7 available for sale.
                return (QuantidadeSaidaLote - this.QuantidadeReservaLote - this.QuantidadeBloqueadoVenda);
            }
        }

        public virtual double QuantidadeOferta { get; set; }

        public virtual double QuantidadeReservaLote { get; set; }

        [JsonProperty("quantreservada")]
        public virtual double QuantidadeReservar { get; set; }

        public virtual double QuantidadeSaidaLote { get; set; }

        public virtual IList<ReservaLoteProduto> Reservas { get; set; }

        public virtual IList<SaidaLoteProduto> Saidas { get; set; }

        public virtual SituacaoLote Situacao { get; set; }

        public virtual Item Tonalidade { get; set; }

        [JsonProperty("vendeapenassaldo")]
        public virtual bool VenderApenasSaldo { get; set; }

        [JsonProperty("vendesaldooferta")]
        public virtual bool VenderSaldoOferta { get; set; }

        public virtual double PercentualComissao { get; set; }

        public virtual GalraRo.Entidades.Fiscal.NotaFiscal.Entrada.NotaFiscalEntrada NotaFiscalEntrada { get; set; }

        public virtual int OidUsuario { get; set; }
        /// <summary>
        /// Two batches are equal when their Codigo matches, whatever their other fields hold, so
        /// two unsaved batches that both have Codigo 0 compare equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is LoteProduto outro && this.Codigo == outro.Codigo;
        }

        /// <summary>
        /// Hashes on the same Codigo that Equals compares, so equal batches land in the same hash
        /// bucket.
        /// </summary>
        public override int GetHashCode()
        {
            return this.Codigo;
        }

        /// <summary>
        /// Returns false and leaves LoteInterno unchanged when the last code is null, empty or not
        /// numeric. Otherwise it adds one and left-pads with zeros to the old length: "0042"
        /// becomes "0043". "999" becomes "1000", because PadLeft never shortens.
        /// </summary>
        public virtual bool DefinirProximoLoteInterno(string ultimoLoteInterno)
        {
            if (String.IsNullOrEmpty(ultimoLoteInterno) || !ultimoLoteInterno.IsNumeric()) return false;
            
            this.LoteInterno = (ultimoLoteInterno.ToInt32() + 1).ToString().PadLeft(ultimoLoteInterno.Length, '0');

            return true;
        }
    }
}
