/*
 * Holds a deposit's code and name. NomeFormatado joins them with " - ", so "A1" and "Central" give
 * "A1 - Central", and a null part is treated as empty.
 */
using GalraRo.Spring.Data;
using GalraRo.Entidades.Comum;
using GalraRo.Repositorios.Empresa;
namespace GalraRo.Entidades.Empresa
{
    public class Deposito : GalraRo.Spring.Data.DomainBaseNoRules<Deposito,IDepositoRepository>
    {
        #region [ Propriedades ]

        public virtual string Codigo
        {
            get;
            set;
        }
        public virtual string Nome
        {
            get;
            set;
        }

        public virtual string NomeFormatado { get { return Codigo + " - " + Nome; } }

        #endregion
    }
}
