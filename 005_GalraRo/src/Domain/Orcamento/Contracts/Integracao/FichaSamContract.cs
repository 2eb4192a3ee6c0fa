/*
 * Defines the data for an occurrence record (SAM) tied to a customer, invoice and optional load.
 * It also holds a list of affected products. In each product, ItemPedido and Quantidade are
 * nullable, so an entry may give only the product code.
 */
using System;
using System.Collections.Generic;

namespace GalraRo.Domain.Orcamento.Contracts.Integracao
{
    public class FichaSamContract
    {
        public string Descricao { get; set; }
        public int OidUsuarioResponsavel { get; set; }
        public int OidCliente { get; set; }
        public string Observacao { get; set; }
        public int OidMotivo { get; set; }
        public int OidUsuarioCriadoPor { get; set; }
        public string CodigoFilial { get; set; }
        public string NumeroNota { get; set; }
        public string SerieNota { get; set; }
        public DateTime DataOcorrencia { get; set; }
        /// <summary>
        /// Nullable, so an occurrence can be recorded without a load.
        /// </summary>
        public int? NumeroCarga { get; set; }
        public string NomeMotorista { get; set; }
        public string PlacaVeiculo { get; set; }
        public int OidTipoOcorrencia { get; set; }
        public int OidGeracaoOcorrencia { get; set; }

        /// <summary>
        /// A concrete List, and null when no products are supplied.
        /// </summary>
        public List<ProdutoSamContract> ProdutosSam { get; set; }
    }

    public class ProdutoSamContract
    {
        public string CodigoProduto { get; set; }
        public int? ItemPedido { get; set; }
        public decimal? Quantidade { get; set; }
    }
}
