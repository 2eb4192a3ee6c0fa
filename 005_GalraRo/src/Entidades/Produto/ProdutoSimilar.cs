/*
 * Carries a similar product's code, description, supplier, prices, reference and units under short
 * JSON names. Preco has no JsonProperty, so it binds under its own name, while PrecoVenda binds
 * "precoven".
 */
using System;
using Newtonsoft.Json;
using GalraRo.Core;

namespace GalraRo.Entidades.Produto
{
    public class ProdutoSimilar : ObjectBase
    {
        [JsonProperty("codpro")] 
        public virtual String Codigo { get; set; }
        [JsonProperty("descr")] 
        public virtual String Descricao { get; set; }
        [JsonProperty("nomefor")]  
        public virtual string Fornecedor { get; set; } 
        public virtual double Preco { get; set; } 
        [JsonProperty("precoven")]  
        public virtual double PrecoVenda { get; set; } 
        [JsonProperty("produto")]  
        public virtual string Referencia { get; set; } 
        [JsonProperty("und")]  
        public virtual string Unidade { get; set; } 
        [JsonProperty("unid1")]  
        public virtual string Unidade1 { get; set; } 
    }
}
