/*
 * Carries one product class record with its code, names, hierarchy text and level, plus several
 * optional integer flags. It builds on ContractBase and adds only plain properties.
 */
using System.Runtime.Serialization;
using GalraRo.Core;

namespace GalraRo.Produto.Contratos
{
    /// <summary>
    /// Dados de ClasseContract
    /// </summary>       
    public class ClasseContract : ContractBase
    {
        #region Properties

        [DataMember]
        public string Atualizado { get; set; }

        [DataMember]
        public string ClasseProduto { get; set; }

        [DataMember]
        public string Codigo { get; set; }

        [DataMember]
        public string Descricao { get; set; }

        [DataMember]
        public string Hierarquia { get; set; }

        [DataMember]
        public int Nivel { get; set; }

        [DataMember]
        public string Nome { get; set; }

        /// <summary>
        /// Analitico through PagaComissaoIndicadorOferta are nullable int rather than bool, so an
        /// unset flag stays null and can be told apart from 0.
        /// </summary>
        [DataMember]
        public int? Analitico { get; set; }

        [DataMember]
        public int? SaiNaLista { get; set; }

        [DataMember]
        public int? Ativa { get; set; }

        [DataMember]
        public int? Similaridade { get; set; }

        [DataMember]
        public int? PagaComissaoIndicadorOferta { get; set; }

        [DataMember]
        public string DescricaoDetalhada { get; set; }

        /// <summary>
        /// Id is a plain int, so it reads 0 until a value is assigned.
        /// </summary>
        [DataMember]
        public int Id { get; set; }

        #endregion
    }
}
