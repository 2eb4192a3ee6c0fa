/*
 * Mirrors Filial with the same JSON names and the same Descricao rule. It adds RazaoSocial and
 * exposes the branch's DescontoFaixaValorVenda rows through a property that queries on each read.
 */
using Newtonsoft.Json;
using GalraRo.Spring.Data;
using GalraRo.Entidades.Comum;
using GalraRo.Repositorios.Empresa;
using GalraRo.Repositorios.Venda.Orcamento;
using System.Collections.Generic;
using GalraRo.Entidades.Venda;
namespace GalraRo.Entidades.Empresa
{
    public class FilialOrcamento : DomainBaseNoRules<FilialOrcamento, IFilialOrcamentoRepository>
    {
        #region [ Propriedades ]

        [JsonProperty("filial")]
        public virtual string Codigo
        {
            get;
            set;
        }
        public virtual Pessoa Pessoa
        {
            get;
            set;
        }
        [JsonProperty("Identificador")]
        public virtual string Identificador
        {
            get;
            set;
        }

        [JsonProperty("nome")]
        public virtual string Nome
        {
            get;
            set;
        }
        public virtual string RazaoSocial
        {
            get;
            set;
        }

        public virtual string Descricao
        {
            get
            {
                if (!string.IsNullOrEmpty(Codigo) && !Codigo.Trim().Equals(string.Empty))
                    return Codigo.ToString() + "-" + Nome;
                else
                    return Nome;

            }

        }

        [JsonProperty("oid")]
        public virtual int Oid
        {
            get;
            set;
        }

        public virtual int OidEmpresa { get; set; }

        public virtual IList<DescontoFaixaValorVenda> DescontosFaixaVenda
        {
            get
            {
                // Each read runs a fresh repository query filtered on CodigoFilial equal to this
                // Codigo, and the result is not cached. Repeated access repeats the query, and the
                // returned list is not stored on this object. Because the property has no
                // JsonIgnore, it is also read whenever Newtonsoft.Json serialises this object.
                return DomainBaseRepository<DescontoFaixaValorVenda, IDescontoFaixaValorVendaRepository>.Repository.List<DescontoFaixaValorVenda>("CodigoFilial", Codigo);
            }
        }

        /// <summary>
        /// IntegradaComWMS is an int, not a bool.
        /// </summary>
        public virtual int IntegradaComWMS { get; set; }

        #endregion
    }
}
