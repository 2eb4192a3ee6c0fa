/*
 * Persistent unique-key record. DefinirChave builds the Chave text from a prefix and a suffix, and
 * SaveOrUpdate assigns an Oid on first save before it saves and flushes.
 */
using GalraRo.Core;
using GalraRo.Domain.Orcamento.Interfaces.Repositories.Comum;
using GalraRo.Entidades.Comum;
using GalraRo.Spring.Data;
using System;

namespace GalraRo.Domain.Orcamento.Entities.Comum
{
    public class ChaveUnica : DomainBaseRepository<ChaveUnica, IChaveUnicaRepository>
    {
        #region Propriedades

        public virtual int Oid { get; set; }
        public virtual string Chave { get; set; }
        #endregion

        #region Métodos Síncronos
        /// <summary>
        /// Returns false and leaves Chave unchanged when the suffix is null or empty. Otherwise it
        /// writes "##", the prefix's description string, "##" again and then the suffix; a
        /// description X with suffix 123 gives ##X##123.
        /// </summary>
        public virtual bool DefinirChave(GalraRo.Comum.ChaveUnicaPrefixo prefixoChave, string sufixoChave)
        {
            if (String.IsNullOrEmpty(sufixoChave))
                return false;

            Chave = String.Format("{0}{1}{0}{2}",
                                                @"##",
                                                prefixoChave.ToDescriptionString(),
                                                sufixoChave);
            return true;
        }

        /// <summary>
        /// An Oid of 0 means none has been assigned yet. A new one is requested under this type's
        /// name before the base save, so the row is stored with its key already set.
        /// </summary>
        public override void SaveOrUpdate()
        {
            if (Oid == 0)
                Oid = ControlaOID.Repository.ObterNovoOID(this.GetType().Name);

            base.SaveOrUpdate();
            this.Flush();
        }
        #endregion

        #region Métodos Assíncronos
        #endregion

        #region Métodos Privados
        #endregion
    }
}
