/*
 * Load carried by the integration, with its number and item list, plus row count, row number and
 * an int origin flag.
 */
using GalraRo.Core;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace GalraRo.Domain.Orcamento.Contracts.Integracao
{
    public partial class CargaIntegracaoContract : ITransformable
    {
        public int RowsCount { get; set; }
        public long RowNumber { get; set; }
        public int VeioDaControleIntegracao { get; set; }
        public int NumeroCarga { get; set; }
        public IList<ItemCargaIntegracaoContract> Itens { get; set; }

        /// <summary>
        /// JsonIgnore keeps IdItemFaturado out of the JSON in both directions.
        /// </summary>
        [JsonIgnore]
        public int IdItemFaturado { get; set; }


    }

    public partial class CargaIntegracaoContract
    {
        public virtual bool Transforming { get; set; }
    }

  
}
