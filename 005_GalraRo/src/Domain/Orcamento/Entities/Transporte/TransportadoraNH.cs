/*
 * Persisted carrier record with a string Codigo, name and address, tax ids, vehicle data, capacity
 * and weight values, commission percentages, freight and transport type codes, a tracking URL and
 * a creation time. It has no behaviour. Several flag-like fields are stored as decimals or strings
 * rather than bools.
 */
using System;
using GalraRo.Repositorios.Transporte;
using GalraRo.Spring.Data;

namespace GalraRo.Domain.Orcamento.Entities.Transporte
{
    public class TransportadoraNH : DomainBaseRepository<TransportadoraNH, ITransportadoraNHRepository>
    {

        public virtual string Codigo { get; set; }
        public virtual string Nome { get; set; }
        public virtual string Endereco { get; set; }
        public virtual string Bairro { get; set; }
        public virtual string Cidade { get; set; }
        public virtual string Estado { get; set; }

        public virtual string Cep { get; set; }

        public virtual string Placa { get; set; }
        public virtual string Autonomo { get; set; }
        public virtual string UfVeiculo { get; set; }
        public virtual string CpfCnpj { get; set; }
        public virtual string InscricaoEstadual { get; set; }
        public virtual string Telefone { get; set; }
        /// <summary>
        /// FazMontagem, EmiteMDFe, ModeloEtiqueta and TipoTransportador are decimals and Autonomo
        /// is a string. Callers must compare them against stored values rather than true or false.
        /// </summary>
        public virtual decimal FazMontagem { get; set; }
        public virtual string TipoTransportadora { get; set; }
        public virtual decimal Capacidade { get; set; }
        public virtual decimal PesoInicial { get; set; }
        public virtual string Apelido { get; set; }
        public virtual decimal ModeloEtiqueta { get; set; }
        /// <summary>
        /// Only the integer id is held here; no related object is loaded.
        /// </summary>
        public virtual  int OidFornecedor { get; set; }
        public virtual decimal PercentualComissao { get; set; }
        public virtual decimal PercentualComissaoTransportadora { get; set; }
        public virtual decimal PercentualComissaoVenda { get; set; }

        /// <summary>
        /// These type codes are plain ints with no enum, so any int value is accepted.
        /// </summary>
        public virtual int TipoTabelaFrete { get; set; }
        public virtual int TipoTransporte { get; set; }
        public virtual int TipoRodado { get; set; }
        public virtual int TipoCarroceria { get; set; }
        public virtual int RntrcProprietario { get; set; }
        public virtual decimal EmiteMDFe { get; set; }
        public virtual decimal TipoTransportador { get; set; }
        public virtual string UrlRastreamento { get; set; }
        /// <summary>
        /// Non-nullable, so an unset value reads as DateTime.MinValue; this class never fills it
        /// in.
        /// </summary>
        public virtual DateTime CriadoEm { get; set; }
    }
}
