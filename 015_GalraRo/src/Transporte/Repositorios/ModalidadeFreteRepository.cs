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
                // Detaches each loaded entity from the session, then sets its description to
                // "CodigoSefaz-Descricao"; the changed text is not written back on flush.
                Session.Evict(modalidadeFrete);
                modalidadeFrete.Descricao = modalidadeFrete.CodigoSefaz.ToString() + "-"+ modalidadeFrete.Descricao;
            }
            return modalidadesFrete;
        }
    }
}
