using System;
using FluentNHibernate.Conventions.Helpers;
using FluentNHibernate.Mapping;
using GalraRo.Entidades.Fiscal.NotaFiscal.Saida;

namespace GalraRo.Fiscal.Repositorios.NH.Mapeamentos.NotaFiscal.Saida
{
    /// <summary>
    /// Outgoing invoice item, identified by invoice plus item number.
    /// </summary>
    public class ItemNotaFiscalSaidaMap : ClassMap<ItemNotaFiscalSaida>
    {
        public ItemNotaFiscalSaidaMap()
        {
            Table("ITNFSAICAD");
            DynamicUpdate();

            CompositeId()
                .KeyReference(m => m.NotaFiscal, "NUMORD")
                .KeyProperty(m => m.Codigo, "ITEM");

            // Database-filled identity: never written, and reread by NHibernate after an insert.
            Map(m => m.Id, "ID").Not.Nullable().Precision(10).Generated.Always().CustomSqlType("INTEGER AUTOINCREMENT").Not.Insert().Not.Update();
            Map(m => m.CodigoItemDevolucao, "ITEMDEV");
            Map(m => m.DescontoUnitario, "DESCUNIT");
            Map(m => m.Preco, "PRECO");
            Map(m => m.Quantidade, "QUANT");
            Map(m => m.QuantidadeDevolvida, "QUANTDEV");
            Map(m => m.UnidadeMedida, "UNIDADE");
            Map(m => m.AtualizaEstoque, "ATUAITEM");
            Map(m => m.FatorConversao, "FACONV");
            Map(m => m.CodProduto, "CODPRO");
            Map(m => m.DigitoVerificadorProduto, "DV");
            Map(m => m.ReferenciaProduto, "CODINTERNO");
            Map(m => m.DataEmissao, "DTEMIS");
            Map(m => m.NumeroNota, "NUMNOTA");
            Map(m => m.Serie, "Serie");
            Map(m => m.CodigoFilial, "FILIAL");
            Map(m => m.CodigoCFOP, "CFO");
            Map(m => m.CodigoClassificacaoFiscal, "CF");
            Map(m => m.CodigoMensagem, "CM");
            Map(m => m.CodigoTributario, "CT");
            Map(m => m.AliquotaIpi, "ALIQIPI");

            // FILIAL, CFO, CF, CM and CODPRO are also plain mapped columns; these references are
            // read-only so each column is written once, through the code properties.
            References(m => m.Filial, "FILIAL")
                .PropertyRef("Codigo")
                .Not.Insert().Not.Update()
                .ReadOnly()
                .LazyLoad()
                .Fetch.Select();

            References(m => m.ItemPedido, "ITEMPEDIDO")
                .ReadOnly()
                .LazyLoad()
                .Not.Insert().Not.Update()
                .Fetch.Select();

            References(m => m.Produto, "CODPRO")
                .Not.Insert().Not.Update()
                .ReadOnly()
                .LazyLoad()
                .Fetch.Select();

            // Product and service share CODPRO; NotFound.Ignore gives a null Servico when the code
            // is not a service, and Join loads it with the item.
            References(m => m.Servico, "CODPRO")
            .Not.Insert().Not.Update()
            .ReadOnly()
            .NotFound.Ignore()
            .Fetch.Join();

            // A code with no matching row gives null instead of an exception.
            References(m => m.Cfop, "CFO")
                .Not.Insert().Not.Update()
                .LazyLoad()
                .NotFound.Ignore()
                .Fetch.Select();

            References(m => m.ClassificacaoFiscal, "CF")
                .Not.Insert().Not.Update()
                .LazyLoad()
                .NotFound.Ignore()
                .Fetch.Select();

            References(m => m.MensagemFiscal, "CM")
                .Not.Insert().Not.Update()
                .LazyLoad()
                .NotFound.Ignore()
                .Fetch.Select();

            // Computed on read; an unknown product or null weight yields 0.
            Map(m => m.PesoUnitario)
            .Formula("ISNULL((SELECT top 1 ISNULL(P.PesoUnit,0) FROM PRODUTOCAD P WHERE P.CodPro = CodPro),0)")
            .Not.Insert().Not.Update();

            // Inverse, so the item never writes the lot key columns; deleting the item deletes its
            // reservations and lots.
            HasMany(m => m.ReservaLotes).KeyColumns.Add(new[] { "NUMORD", "RITEM" }).ReadOnly().LazyLoad().Fetch.Select().Cascade.Delete().Inverse();
            HasMany(m => m.Lotes).KeyColumns.Add(new[] { "NUMORD", "RITEM" }).ReadOnly().LazyLoad().Fetch.Select().Cascade.Delete().Inverse();

            // Links back to the returned incoming item through NumordDev and ItemDev; a missing
            // row gives null.
            References(m => m.ItemDevolucaoEntrada).Columns("NumordDev", "ItemDev").NotFound.Ignore().ReadOnly().LazyLoad().Fetch.Select().Not.Insert().Not.Update();

            // Latest non-cancelled billed entry for this order item (highest id wins), or 0;
            // loaded eagerly with each item.
            Map(m => m.NumeroCarga).Formula("ISNULL((SELECT top 1 ITF.NUMEROLISTA FROM ITEMFATURADO ITF WHERE ITF.CANCELADO IS NULL AND ITF.ITEM  = ITEMPEDIDO order by ITF.id desc),0)")
            .Not.LazyLoad()
            .Not.Insert().Not.Update();
        }
    }
}
