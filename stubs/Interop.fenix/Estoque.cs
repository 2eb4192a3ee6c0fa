// Stand-in for the Fenix system's stock enquiry classes (CtrClassConsultaEstoque, CtrClassConsultaEstoqueDepositos, CtrClassConsultaReserva): a product's stock by branch (ITEMFILEST), in the depots (ITEMDEPEST) and reserved by orders (ITEMCLICAD).
namespace fenix
{
    public class CtrClassConsultaEstoque : ClasseNegocio
    {
        public string cFiltroCodigoFilial { get; set; }
        public string cFiltroCodigoProduto { get; set; }
        public string cFiltroCodigoInternoProduto { get; set; }
        public bool lRetornaTodasAsFiliais { get; set; }

        /// <summary>One page of the stock rows of the products asked for, in the branch asked for or in all, by product and branch.</summary>
        public string Consultar() =>
            Listar("select e.codpro, p.descr as \"desc\", e.filial, e.quant, e.qtdereserv, coalesce(e.quant, 0) - coalesce(e.qtdereserv, 0) as quantidadedisponivel, " +
                   "e.qtdetransito, e.qtdeped, e.entrexp, e.entrfut, p.codinterno " +
                   "from itemfilest e left join produtocad p on p.codpro = e.codpro",
                "(@p0 or q.filial = @p1) and (@p2::varchar is null or q.codpro = @p2) and (@p3::varchar is null or q.codinterno = @p3)",
                "q.codpro, q.filial", lRetornaTodasAsFiliais, cFiltroCodigoFilial ?? "", cFiltroCodigoProduto, cFiltroCodigoInternoProduto);
    }

    public class CtrClassConsultaEstoqueDepositos : ClasseNegocio
    {
        /// <summary>The product's stock in the depots of the branch, as one row; none when it has none there.</summary>
        public string ConsultaEstoque(string codigoProduto, string codigoFilial) =>
            LerLista("select filial, sum(quant) as quantidade from itemdepest where codpro = @p0 and filial = @p1 group by filial", codigoProduto, codigoFilial);
    }

    public class CtrClassConsultaReserva : ClasseNegocio
    {
        /// <summary>
        /// One page of the order items that reserve the product in the branch (RESERVA 'S'), with what is still to be
        /// delivered (QUANT - QUANTENT, as the program's ItemPedidoMap), by expected delivery.
        /// </summary>
        public string ConsultaReserva(string codigoProduto, string codigoFilial) =>
            Listar("select i.numped, i.filial, i.filialretirada as \"filialRetirada\", i.filialtransferencia as \"filialTransferencia\", i.dtprevent, " +
                   "p.dtpedido, p.codclie, c.nome as nomecliente, v.nome as nomevendedor, coalesce(i.quant, 0) - coalesce(i.quantent, 0) as quantreservada, " +
                   "p.sitven as \"situacaoPedido\" " +
                   "from itemclicad i join pediclicad p on p.numped = i.numped left join cliente_r c on c.oid = p.codclie " +
                   "left join vendedocad v on v.codvend = coalesce(i.codvend, p.codvend) " +
                   "where i.codpro = @p0 and i.filial = @p1 and i.reserva = 'S' and coalesce(i.quant, 0) - coalesce(i.quantent, 0) > 0",
                null, "q.dtprevent, q.numped", codigoProduto, codigoFilial);
    }
}
