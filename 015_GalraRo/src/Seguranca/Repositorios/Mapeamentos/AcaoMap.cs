using FluentNHibernate.Mapping;
using GalraRo.Entidades.Seguranca;

namespace GalraRo.Seguranca.Repositorios.Mapeamentos
{
    /// <summary>
    /// Mapeamento da classe Acao do mapa lógico para o físico onde se encontra as propriedades e seus relacionamentos com as tabelas do Banco dd dados.
    /// </summary>
    public class AcaoMap : ClassMap<Acao>
    {
        public AcaoMap()
        {
            Schema("web");
            Id(x => x.Codigo);
            Map(x => x.Descricao);
            Map(x => x.Sigla);
            // Many-to-one on column CodigoFuncionalidade. The Acoes collection in
            // FuncionalidadeMap uses this same key column, so both sides share one foreign key.
            References(x => x.Funcionalidade, "CodigoFuncionalidade");
        }
    }
}
