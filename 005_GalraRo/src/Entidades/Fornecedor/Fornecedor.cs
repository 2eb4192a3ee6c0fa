/*
 * Describes a supplier: tax and registration numbers, names, last update time, and lists of
 * contacts and addresses. Most properties carry JsonProperty names that differ from the C# names,
 * so Newtonsoft.Json reads and writes them under keys such as "cgc" and "razsoc".
 */
using System;
using System.Collections.Generic;
using GalraRo.Repositorios.Fornecedor;
using Newtonsoft.Json;
using GalraRo.Entidades.Produto.Estoque;
using GalraRo.Entidades.Comum;
using GalraRo.Entidades.Empresa;
using GalraRo.Spring.Data;
using GalraRo.Entidades.Financeiro;
using System.Collections.Immutable;

namespace GalraRo.Entidades.Fornecedor
{
    public class Fornecedor : DomainBaseNoRules<Fornecedor, IFornecedorRepository>
    {
        #region - Propriedades -

        [JsonProperty("cgc")]
        public virtual string CnpjCpf { get; set; }

        /// <summary>
        /// Codigo and AtualizadoEm have no JsonProperty, so Newtonsoft.Json uses the property names
        /// themselves as their keys.
        /// </summary>
        public virtual int Codigo { get; set; }

        [JsonProperty("codfor")]
        public virtual string CodigoFabricante { get; set; }

        [JsonProperty("oid")]
        public virtual string CodigoInterno { get; set; }

        [JsonProperty("inscrestadual")]
        public virtual string InscricaoEstadual { get; set; }
        
        [JsonProperty("nome")]
        public virtual string Nome { get; set; }

        [JsonProperty("razsoc")]
        public virtual string RazaoSocial { get; set; }
        
        public virtual DateTime AtualizadoEm { get; set; }

        public virtual IList<Comunicacao> Comunicacoes { get; set; }

        public virtual IList<EnderecoPessoa> Enderecos { get; set; }

        #endregion
    }
}
