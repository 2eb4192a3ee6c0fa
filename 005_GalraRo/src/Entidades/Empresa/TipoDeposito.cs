/*
 * Holds a deposit type's code, description and AtualizaReserva flag on the DomainBaseNoRules base,
 * with no behaviour of its own. An unset flag reads false.
 */
using System;
using GalraRo.Spring.Data;
using GalraRo.Repositorios.Empresa;

namespace GalraRo.Entidades.Empresa
{
    public class TipoDeposito : DomainBaseNoRules<TipoDeposito,ITipoDepositoRepository>
    {
        #region [ Propriedades ]

        public virtual String Codigo
        {
            get;
            set;
        }

        public virtual String Descricao
        {
            get;
            set;
        }

        public virtual Boolean AtualizaReserva
        {
            get;
            set;
        }

        #endregion
    }
}
