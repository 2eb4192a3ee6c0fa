/*
 * Holds a chart of accounts' Oid and its start and end periods as non-nullable DateTime, so an
 * unset period reads DateTime.MinValue. Nothing checks that the start comes before the end.
 */
using System;
using GalraRo.Repositorios.Contabilidade;
using GalraRo.Spring.Data;

namespace GalraRo.Entidades.Contabilidade
{
    public class PlanoContas : DomainBaseRepository<PlanoContas, IPlanoContasRepository>
    {
        #region [ Propriedades ]
        public virtual Int32 Oid
        {
            get;
            set;
        }

        public virtual DateTime PeriodoInicial
        {
            get;
            set;
        }

        public virtual DateTime PeriodoFinal
        {
            get;
            set;
        }
        #endregion
    }
}
