/*
 * Kinds of inconsistency raised on a quote: error, question, warning, alert, pending item,
 * discount and release period. Each StringValue sets only a description and no code, unlike the
 * tagged members of TiposOrcamento or OpcoesEntrega.
 */
using System.ComponentModel;
using GalraRo.Core;
using GalraRo.Core.Enums;
using GalraRo.Data.NHibernate.Mapping.EnumMapper;

namespace GalraRo.Venda
{
    public enum TipoInconsistenciaOrcamento
    {
        [StringValue(Description = "Erro")] 
        ERRO = 0,
        [StringValue(Description = "Pergunta")] 
        PERGUNTA = 1,
        [StringValue(Description = "Advertência")] 
        ADVERTENCIA = 2,
        [StringValue(Description = "Alerta")] 
        ALERTA = 3,
        [StringValue(Description = "Pendência")] 
        PENDENCIA = 4,
        [StringValue(Description = "Desconto")]
        Desconto = 5,
        [StringValue(Description = "Período de liberação")]
        PeriodoLiberacao = 6
    }
}
