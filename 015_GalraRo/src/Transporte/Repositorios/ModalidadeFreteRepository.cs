using GalraRo.Data;
using GalraRo.Entidades.Transporte;
using GalraRo.Repositorios.Transporte;
using GalraRo.Spring.Data.NHibernate;
using System.Collections.Generic;

namespace GalraRo.Transporte.Repositorios
{
    public class ModalidadeFreteRepository : RepositoryBase<ModalidadeFrete>, IModalidadeFreteRepository
    {
        public IList<ModalidadeFrete> ListarModalidadesFrete()
        {
            ModalidadeFrete modalidadeFreteAlias = null;

            var modalidadesFrete = Session.QueryOver<ModalidadeFrete>(() => modalidadeFreteAlias).List();

            foreach (var modalidadeFrete in modalidadesFrete)
            {
                // Mutates the loaded entities' description to "CodigoSefaz-Descricao"; if the
                // session flushes, that text is written back, and repeated calls in one session
                // prefix it again.
                modalidadeFrete.Descricao = modalidadeFrete.CodigoSefaz.ToString() + "-"+ modalidadeFrete.Descricao;
            }
            return modalidadesFrete;
        }
    }
}
