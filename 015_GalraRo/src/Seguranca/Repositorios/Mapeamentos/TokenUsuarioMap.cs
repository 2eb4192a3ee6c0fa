using FluentNHibernate.Mapping;
using GalraRo.Entidades.Seguranca;

namespace GalraRo.Seguranca.Repositorios.Mapeamentos
{
    /// <summary>
    /// Mapeamento da classe TokenUsuario do mapa lógico para o físico onde se encontra as propriedades e seus relacionamentos com as tabelas do Banco dd dados.
    /// </summary>
    public class TokenUsuarioMap : ClassMap<TokenUsuario>
    {
        public TokenUsuarioMap()
        {
            Schema("web");

            // Identity key: the database assigns Codigo on insert.
            Id(x => x.Codigo).GeneratedBy.Identity();
            // Hash and CodigoUsuario are required. Ip, Expiracao and SessaoAplicativo may be null,
            // so a token can exist without an expiry.
            Map(x => x.Hash).Not.Nullable();
            Map(x => x.CodigoUsuario).Not.Nullable();
            Map(x => x.Ip).Nullable();
            Map(x => x.Expiracao).Nullable();
            Map(x => x.SessaoAplicativo).Nullable();
        }
    }
}
