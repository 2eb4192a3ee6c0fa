/*
 * Maps ComissaoDesconto onto table COMISSAODESCONTO. Each row is identified by
 * percdescontoinicial, percdescontofinal and clasprod together, and holds percdesconto and
 * perccomissao as ordinary values.
 */
using System;
using FluentNHibernate.Mapping;
using GalraRo.Domain.Orcamento.Entities.Produto;

namespace GalraRo.Infrastructure.Data.NH.Orcamento.Mappings.Produto
{
    class ComissaoDescontoMap : ClassMap<ComissaoDesconto>
    {
        public ComissaoDescontoMap()
        {
            Table("COMISSAODESCONTO");
            // Updates send only changed columns.
            DynamicUpdate();
            LazyLoad();

            // These key columns are also mapped below as read-only plain properties.
            CompositeId()
                .KeyProperty(x => x.percdescontoinicial, "PERCDESCONTOINICIAL")
                .KeyProperty(x => x.percdescontofinal, "PERCDESCONTOFINAL")
                .KeyProperty(x => x.clasprod, "CLASPROD");

            Map(m => m.percdesconto, "percdesconto").Nullable();
            // ReadOnly keeps inserts and updates from writing a key column a second time, so these
            // values change only through the composite key.
            Map(m => m.percdescontofinal, "percdescontofinal").Nullable().ReadOnly();
            Map(m => m.percdescontoinicial, "percdescontoinicial").Nullable().ReadOnly();
            Map(m => m.perccomissao, "perccomissao").Nullable();
            Map(m => m.clasprod, "clasprod").Nullable().ReadOnly();
        }
    }
}
