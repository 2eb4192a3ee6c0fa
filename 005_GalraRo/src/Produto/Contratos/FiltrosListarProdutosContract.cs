/*
 * Gathers the search filters for listing products, adding sale area, class, code, branch,
 * supplier, availability, stock, offer and markup criteria to the inherited standard search
 * fields. Because the class is a DataContract, only members with DataMember travel in serialized
 * requests; OidUsuario and CodigoOuReferencia are left out and can only be set in code. clone
 * returns a shallow copy, so value fields can change on the copy alone while list members stay
 * shared.
 */
using Newtonsoft.Json;
using GalraRo.Comum.Contratos;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace GalraRo.Produto.Contratos
{
    /// <summary>
    /// FiltrosListarProdutosContract
    /// </summary>
    [DataContract]
    public class FiltrosListarProdutosContract : PesquisaPadraoContract
    {
        #region Properties

        [DataMember]
        public int? AreaVenda { get; set; }

        [DataMember]
        public bool? AtualizarHistorico { get; set; }

        [DataMember]
        public string Classe { get; set; }

        [DataMember]
        public string ClasseProduto { get; set; }

        [DataMember]
        public string Codigo { get; set; }

        [DataMember]
        public string CodigoFabricante { get; set; }

        [DataMember]
        public string CodigoFilial { get; set; }

        [DataMember]
        public string CodigosFilialOrcamento { get; set; }

        [DataMember]
        public string Descricao { get; set; }

        /// <summary>
        /// Disponibilidade and DisponibilidadeIgnorar are lists; a copy made by clone shares these
        /// same list instances, so adding to one copy's list changes the other's.
        /// </summary>
        [DataMember]
        public List<string> Disponibilidade { get; set; }

        [DataMember]
        public List<string> DisponibilidadeIgnorar { get; set; }

        [DataMember]
        public string Fornecedor { get; set; }

        [DataMember]
        public string IdentificadorOrcamento { get; set; }

        [DataMember]
        public string ModeloProduto { get; set; }

        [DataMember]
        public string NomeFornecedor { get; set; }

        /// <summary>
        /// Without DataMember, OidUsuario is neither read from nor written to the serialized
        /// payload and keeps whatever value code assigns, 0 by default.
        /// </summary>
        public int OidUsuario { get; set; }

        [DataMember]
        public int? OidCliente { get; set; }

        [DataMember]
        public string CodVendedor { get; set; }

        [DataMember]
        public bool UsarPrecoCompra { get; set; }

        [DataMember]
        public string Ordem { get; set; }

        [DataMember]
        public bool EstoqueDisponivel { get; set; }

        [DataMember]
        public bool EstoqueDisponivelOutrasFiliais { get; set; }

        [DataMember]
        public bool ProdutoEmTransito { get; set; }

        [DataMember]
        public string ProdutoFinal { get; set; }

        [DataMember]
        public bool ProdutoOferta { get; set; }

        [DataMember]
        public string Referencia { get; set; }

        [DataMember]
        public string SistemaTintometrico { get; set; }

        [DataMember]
        public string TextoTecnico { get; set; }

        [DataMember]
        public string Uf { get; set; }

        [DataMember]
        public string CodigoProdutoComAgregado { get; set; }

        [DataMember]
        public string CodigoProdutoComAgregadoSugerido { get; set; }

        [DataMember]
        public List<string> Codigos { set; get; }

        /// <summary>
        /// MarkupInicial and MarkupFinal are nullable, so each can be left null independently of
        /// the other.
        /// </summary>
        [DataMember]
        public decimal? MarkupInicial { get; set; }

        [DataMember]
        public decimal? MarkupFinal { get; set; }

        /// <summary>
        /// Like OidUsuario, CodigoOuReferencia has no DataMember and stays outside the serialized
        /// contract.
        /// </summary>
        public string CodigoOuReferencia { get; set; }
        #endregion

        #region Methods

        /// <summary>
        /// Cria uma cópia superficial dos filtros.
        /// </summary>
        public object clone()
        {
            // MemberwiseClone copies every field, inherited ones included, by value. Strings are
            // immutable, but Disponibilidade, DisponibilidadeIgnorar and Codigos are copied as
            // references. The result is typed object, so callers must cast it back.
            return this.MemberwiseClone();
        }

        #endregion
    }
}
