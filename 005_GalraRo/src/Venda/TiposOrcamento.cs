/*
 * Kinds of quote operation: sale, other outgoing goods, transfers, REST import, tire shop, quote,
 * exchange and return.
 */
using System.ComponentModel;
using GalraRo.Core.Enums;
using GalraRo.Data.NHibernate.Mapping.EnumMapper;

namespace GalraRo.Venda
{
    public enum TiposOrcamento
    {
        /// <summary>
        /// Each member's StringValue holds a mnemonic code and a description; the codes are not all
        /// the same length, since REST has four characters and the others have three.
        /// </summary>
        [StringValue(Value = "VEN", Description = "Venda")]
        Venda = 0,

        [StringValue(Value = "OUT", Description = "Outras Saídas")]
        OutrasSaidas = 1,

        [StringValue(Value = "TRA", Description = "Transferências")]
        Transferencias = 2,

        [StringValue(Value = "REST", Description = "Importação REST")]
        VendaRest = 3,

        [StringValue(Value = "BOR", Description = "Borracharia")]
        Borracharia = 4,

        [StringValue(Value = "ORC", Description = "Orçamento")]
        Orcamento = 5,

        [StringValue(Value = "TRO", Description = "Troca")]
        TROCA = 6,

        [StringValue(Value = "DEV", Description = "Devolução")]
        DEVOLUCAO = 7
    }
}
