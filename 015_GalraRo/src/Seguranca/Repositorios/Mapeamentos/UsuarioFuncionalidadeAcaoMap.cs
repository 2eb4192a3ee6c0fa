using FluentNHibernate.Mapping;
using GalraRo.Entidades.Seguranca;

namespace GalraRo.Seguranca.Repositorios.Mapeamentos
{
    /// <summary>
    /// Mapeamento da classe UsuarioFuncionalidadeAcao do mapa lógico para o físico onde se encontra as propriedades e seus relacionamentos com as tabelas do Banco dd dados.
    /// </summary>
    public class UsuarioFuncionalidadeAcaoMap : ClassMap<UsuarioFuncionalidadeAcao>
    {
        public UsuarioFuncionalidadeAcaoMap()
        {
            #region Schema
            Schema("web"); 
            #endregion

            #region CompositeId
            // The key is user, feature and action, so there is one permission row per triple. The
            // references are part of the key, so changing a feature or action means a new row.
            CompositeId()
                .KeyProperty(x => x.CodigoUsuario)
                .KeyReference(x => x.Funcionalidade, new string[] { "CodigoFuncionalidade" })
                .KeyReference(x => x.Acao, new string[] { "CodigoAcao" }); 
            #endregion

            #region Map
            Map(x => x.Permitido); 
            #endregion
        }
    }
}
