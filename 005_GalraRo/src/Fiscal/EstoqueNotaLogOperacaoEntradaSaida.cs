/*
 * Stock update modes for an entry or exit operation log. Each member's StringValue code equals its
 * number, and its label names which ItemFilEst columns it updates.
 */
using System.ComponentModel;
using GalraRo.Core.Enums;
using GalraRo.Data.NHibernate.Mapping.EnumMapper;

namespace GalraRo.Fiscal
{
    [TypeConverter(typeof(EnumConverter<EstoqueNotaLogOperacaoEntradaSaida>))]
    public enum EstoqueNotaLogOperacaoEntradaSaida
    {
        [StringValue("0", "Não Atualiza Estoque")]
        NaoAtualizaEstoque = 0,
        [StringValue("1", "Atualiza Coluna Quantidade do ItemFilEst")]
        AtualizaQuantidadeItemFilEst = 1,
        [StringValue("2", "Atualiza Coluna EstEstrat do ItemFilEst")]
        AtualizaEstEstratItemFilEst = 2,
        /// <summary>
        /// The label covers both columns of values 1 and 2, matching 1 | 2 = 3, although the enum
        /// has no Flags attribute.
        /// </summary>
        [StringValue("3", "Atualiza Coluna Quantidade e EstEstrat do ItemFilEst")]
        AtualizaQuantEstEstratItemFilEst = 3
    }
}
