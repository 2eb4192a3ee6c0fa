/*
 * Holds one product class record, mapping short JSON keys such as "clasprod" and "descr" onto
 * readable properties, and persists itself through the repository exposed by its generic base
 * class.
 */
using Newtonsoft.Json;
using System;

using GalraRo.Repositorios.Produto;
using GalraRo.Spring.Data;

namespace GalraRo.Entidades.Produto
{
    public class Classe : DomainBaseRepository<Classe,IClasseRepository>
    {
        [JsonProperty("atualizado")]
        public virtual string Atualizado { get; set; }

        [JsonProperty("clasprod")]
        public virtual string ClasseProduto { get; set; }

        /// <summary>
        /// With no JsonProperty, Newtonsoft.Json uses the name Codigo itself, as it does for every
        /// property from Analitico down.
        /// </summary>
        public virtual string Codigo { get; set; }

        [JsonProperty("descr")]
        public virtual string Descricao { get; set; }

        [JsonProperty("hierarquiamascara")]
        public virtual string Hierarquia { get; set; }

        /// <summary>
        /// Nivel is a non-nullable int, so a record without "nivel" leaves it at 0.
        /// </summary>
        [JsonProperty("nivel")]
        public virtual int Nivel { get; set; }

        [JsonProperty("nome")]
        public virtual string Nome { get; set; }

        /// <summary>
        /// These flags are nullable, so an absent value stays null instead of 0.
        /// </summary>
        public virtual int? Analitico { get; set; }
        public virtual int? SaiNaLista { get; set; }
        public virtual int? Ativa { get;set; }
        public virtual int? Similaridade { get; set; }
        public virtual int? PagaComissaoIndicadorOferta { get; set; }
        public virtual string DescricaoDetalhada { get; set; }
        public virtual DateTime AtualizadoEm { get; set; }
        public virtual int Id { get; set; }
        public virtual int CodigoGNRE { get; set; }

        /// <summary>
        /// Hands this instance to the base class's Repository, leaving the insert-or-update choice
        /// to SaveOrUpdate.
        /// </summary>
        public virtual void Salvar()
        {
            Repository.SaveOrUpdate(this);
        }

    }
}
