using FluentNHibernate.Mapping;
using GalraRo.Repositorios.Fornecedor;
using GalraRo.Entidades.Fornecedor;
using GalraRo.Entidades.Comum;

namespace GalraRo.Fornecedor.Repositorios.Mapeamentos
{
    public class FornecedorMap : ClassMap<Entidades.Fornecedor.Fornecedor>
    {
        public FornecedorMap()
        {
            Table("FORNECEDOR_R"); //mapeamento da class para o objeto no banco de dados

            // With DynamicUpdate the UPDATE lists only the columns that changed.
            DynamicUpdate(); //Atualizar apenas os campos que foram alterados.

            Cache.ReadWrite(); //define o tipo de consistência do cache da nossa classe/tabela do banco de dados

            Id(m => m.Codigo, "OID"); //mapeiar o id da tabela (PK do banco de dados)
            #region columns
            Map(m => m.Nome, "NOME"); //mapeia campos da entidade
            Map(m => m.CnpjCpf, "IDENTIFICADOR");
            Map(m => m.RazaoSocial, "RAZAOSOCIAL");
            Map(m => m.AtualizadoEm, "AtualizadoEm");
            #endregion columns


            #region OneWayCollection OneToMany
            // Read-only, lazy collections: saving a supplier never writes communications or
            // addresses, and they load with a separate select on first access.
            HasMany(m => m.Comunicacoes).KeyColumn("RITEM").ReadOnly().LazyLoad().Fetch.Select(); //definir a coluna de ligação com outra entidade one to many
            // Addresses join on RITEM, the same column EnderecoPessoaMap uses for Pessoa and Item.
            HasMany(m => m.Enderecos).KeyColumn("RITEM").ReadOnly().LazyLoad().Fetch.Select();
            #endregion
        }
    }
}
