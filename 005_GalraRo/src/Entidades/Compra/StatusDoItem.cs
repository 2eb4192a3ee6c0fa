/*
 * Records one status change for an item, with its user, note, time and status code.
 * AprovarOrdemCompra and NaoAprovarOrdemCompra only fill the fields. SaveOrUpdate must then be
 * called to assign Oid, settle the user and write the record.
 */
using GalraRo.Core.Exceptions;
using GalraRo.Entidades.Comum;
using GalraRo.Repositorios.Comum;
using GalraRo.Repositorios.Compra;
using GalraRo.Security;
using GalraRo.Spring.Data;
using System;

namespace GalraRo.Entidades.Compra
{
    public class StatusDoItem : DomainBaseRepository<StatusDoItem, IStatusDoItemRepository>
    {
        #region Construtor

        public StatusDoItem()
        {
            Oid = 0;
        }

        #endregion

        #region Propriedades

        public virtual Int32 Oid
        {
            get;
            set;
        }

        public virtual Int32 Usuario
        {
            get;
            set;
        }

        public virtual String Observacao
        {
            get;
            set;
        }

        public virtual DateTime Mudanca
        {
            get;
            set;
        }

        public virtual Int32 Status
        {
            get;
            set;
        }

        public virtual Int32 Item
        {
            get;
            set;
        }

        #endregion

        #region Métodos

        /// <summary>
        /// Only a new record (Oid at or below 0) takes this path. It gets an Oid from ControlaOID
        /// keyed by the class name. A user of 0, a negative value or 7 is then replaced by the
        /// logged-in OidUsuario, and if the user is still at or below 0 the save throws. An
        /// existing record skips all of this.
        /// </summary>
        public override void SaveOrUpdate()
        {
            if (Oid <= 0)
            {
                Oid = DomainBaseRepository<ControlaOID, IControlaOIDRepository>.Repository.ObterNovoOID(this.GetType().Name);

                if (Usuario <= 0 || Usuario == 7)
                    Usuario = UsuarioLogado.Current.UserCredential.GetData<Int32>("OidUsuario");

                if (Usuario <= 0)
                {
                    throw new DomainLayerException("Está gravando \"StatusDoItem\" com campo \"usuario\" zerado.");
                }
            }

            // An unset Mudanca (DateTime.MinValue) becomes the current local time. The two
            // approval methods already set it, so this default only applies to records filled
            // elsewhere.
            if (Mudanca == DateTime.MinValue)
                Mudanca = DateTime.Now;

            base.SaveOrUpdate();
            this.Flush();
        }

        /// <summary>
        /// Writes 23134 here and 30822 in the next method, the same codes OrdemCompra puts in
        /// Situacao. Item holds the order's Oid.
        /// </summary>
        public virtual void AprovarOrdemCompra(Int32 ordemCompraOid, Int32 usuarioId)
        {
            Item = ordemCompraOid;
            Usuario = usuarioId;
            Observacao = "[6.1] Aprovação da Ordem de Compra";
            Mudanca = DateTime.Now;
            Status = 23134;
        }

        public virtual void NaoAprovarOrdemCompra(Int32 ordemCompraOid, Int32 usuarioId)
        {
            Item = ordemCompraOid;
            Usuario = usuarioId;
            Observacao = "[6.2] Não aprovação da Ordem de Compra";
            Mudanca = DateTime.Now;
            Status = 30822;
        }
        #endregion
    }

}
