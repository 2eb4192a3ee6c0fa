/*
 * E-commerce integration objects with implicit values running from CONSULTA_LISTA_PEDIDOS 0 to
 * DEPARTAMENTO 14. Inserting a member mid-list shifts every later value by one.
 */
using GalraRo.Core.Enums;
using GalraRo.Data.NHibernate.Mapping.EnumMapper;

namespace GalraRo.Comum
{
    public enum ObjetoIntegracaoECommerce
    {
        CONSULTA_LISTA_PEDIDOS,

        ENTREGAPEDIDO,

        ESTOQUE,

        PEDIDOSITE,

        PRECO_PRODUTO,

        PRECO_SKU,

        PRODUTO,

        SKU,

        STATUSPEDIDO,

        TABELA_PRECO,

        VARIACAO_PRINCIPAL,

        MARCA,

        CATEGORIA,

        SUBCATEGORIA,

        DEPARTAMENTO,
    }
}
