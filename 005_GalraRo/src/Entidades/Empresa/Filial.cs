/*
 * Holds a branch's code, Pessoa, identifier, name, Oid, company Oid and a WMS integer, serialised
 * with Newtonsoft.Json. Codigo, Nome and Oid are renamed to "filial", "nome" and "oid" in JSON.
 * The other public properties, including the computed Descricao, keep their own names.
 */
using Newtonsoft.Json;
using GalraRo.Spring.Data;
using GalraRo.Entidades.Comum;
using GalraRo.Repositorios.Empresa;
namespace GalraRo.Entidades.Empresa
{
    public class Filial : DomainBaseNoRules<Filial, IFilialRepository>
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

        public virtual string Descricao
        {
            get
            {
                // Uses the same rule as Empresa.Descricao: "Codigo-Nome" when the code has
                // non-space text, otherwise Nome alone.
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

        public virtual int IntegradaComWMS { get; set; }

        #endregion
    }
}
