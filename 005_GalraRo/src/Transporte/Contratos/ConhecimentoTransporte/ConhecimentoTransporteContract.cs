/*
 * Flattens a transport document for display. Map attributes give dotted paths, such as
 * Filial.Codigo, that tie each flat property to a nested member of another object. Codigo,
 * DataCadastro and Observacao carry no path.
 */
using GalraRo.Comum.Contratos;
using GalraRo.Core;
using GalraRo.Core.Reflection;
using System;

namespace GalraRo.Transporte.Contratos.ConhecimentoTransporte
{    
    public class ConhecimentoTransporteContract : ContractBase
    {
        #region Properties

        public int Codigo { get; set; }

        [Map("Filial.Codigo")]
        public string CodigoFilial { get; set; }

        [Map("Filial.Nome")]
        public string NomeFilial { get; set; }

        public DateTime DataCadastro { get; set; }
        
        public string Observacao { get; set; }

        [Map("Transportadora.Codigo")]
        public string CodigoTransportadora { get; set; }

        [Map("Transportadora.Nome")]
        public string Transportadora { get; set; }

        /// <summary>
        /// Carga and the two item-billed branch fields follow paths through
        /// ItemConhecimentoTransporte, reaching down four levels for the branch code and name.
        /// </summary>
        [Map("ItemConhecimentoTransporte.NumeroLista")]
        public string Carga { get; set; }

        [Map("ItemConhecimentoTransporte.ItemFaturado.Filial.Codigo")]
        public string CodigoFilialItemFaturado { get; set; }

        [Map("ItemConhecimentoTransporte.ItemFaturado.Filial.Nome")]
        public string NomeFilialItemFaturado { get; set; }
        #endregion
    }
}
