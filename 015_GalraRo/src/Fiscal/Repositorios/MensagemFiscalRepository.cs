/*
 * Lists every fiscal message in ascending Codigo order, using an alias so the ordering expression
 * can reference the root entity.
 */
using System.Collections.Generic;
using GalraRo.Entidades.Fiscal;
using GalraRo.Repositorios.Fiscal;

namespace GalraRo.Fiscal.Repositorios
{
    public class MensagemFiscalRepository : Spring.Data.NHibernate.RepositoryBase<MensagemFiscal>, IMensagemFiscalRepository
    {
        public IList<MensagemFiscal> Listar()
        {
            MensagemFiscal mensagemAlias = null;

            return Session.QueryOver<MensagemFiscal>(() => mensagemAlias)
                .OrderBy(() => mensagemAlias.Codigo).Asc.List();
        }
    }
}
