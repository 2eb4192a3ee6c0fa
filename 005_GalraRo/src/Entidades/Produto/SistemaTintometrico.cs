/*
 * Pairs an integer code, read from JSON "oid", with a description, and carries no behavior of its
 * own.
 */
using Newtonsoft.Json;
using GalraRo.Repositorios.Produto;
using GalraRo.Regras.Produto;
using GalraRo.Spring.Data;

namespace GalraRo.Entidades.Produto
{
    public class SistemaTintometrico : DomainBase<SistemaTintometrico, IProdutoRepository, IProdutoRules>
    {
        [JsonProperty("oid")]
        public int Codigo { get; set; } 
        [JsonProperty("descricao")]
        public string Descricao { get; set; } 
 
    }
}
