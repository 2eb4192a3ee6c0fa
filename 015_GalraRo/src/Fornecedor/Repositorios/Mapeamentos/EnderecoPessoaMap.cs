using FluentNHibernate.Mapping;
using GalraRo.Entidades.Comum;

namespace GalraRo.Fornecedor.Repositorios.Mapeamentos
{
    public class EnderecoPessoaMap : ClassMap<EnderecoPessoa>
    {
        public EnderecoPessoaMap()
        {
            Table("ENDERECO"); //mapeamento da class para o objeto no banco de dados

            Cache.ReadWrite(); //define o tipo de consistência do cache da nossa classe/tabela do banco de dados

            DynamicUpdate();

            // Ids are assigned by the application; NHibernate generates none, so each address
            // needs its Codigo set before saving.
            Id(m => m.Codigo, "OID").GeneratedBy.Assigned();

            #region Colunas

            Map(m => m.Cep, "CEP"); //mapeia campos da entidade
            Map(m => m.Bairro, "BAIRRO");
            Map(m => m.Complemento, "COMPLEMENTO");
            Map(m => m.Rua, "RUA");
            Map(m => m.Numero, "NUMERO");
            Map(m => m.Referencia, "REFERENCIA");
            // Pessoa and Item share the RITEM column; Pessoa, with no cascade, is the one that
            // writes RITEM.
            References(m => m.Pessoa, "RITEM").Cascade.None().Fetch.Join();

            #endregion

            #region Static Association

            // Excluded from insert and update so RITEM is never written twice from the same row.
            References(m => m.Item, "RITEM").Not.Insert().Not.Update().Fetch.Join();
            References(m => m.Cidade, "RCIDADE").Fetch.Join();

            #endregion

            #region OneWayCollection OneToMany

            // Classificacoes also join on RITEM, and removing one from the collection deletes its
            // row.
            HasMany(m => m.Classificacoes).KeyColumn("RITEM").Cascade.AllDeleteOrphan();//definir a coluna de ligação com outra entidade one to many

            #endregion
        }
    }
}
