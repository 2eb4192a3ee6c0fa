/*
 * Item is a persisted entity that stamps its own audit data: the constructor sets creation time
 * and creator, and SaveOrUpdate sets updater and update time before writing. Before each save, a
 * missing Codigo is filled from the OID service, Escopo is normalized, a null Observacao becomes
 * empty, and the write is flushed at once. Criar builds an item with a fresh OID, applies the same
 * normalization and saves it unless told not to.
 */
using GalraRo.Repositorios.Comum;
using GalraRo.Core.Logging;
using GalraRo.Security;
using GalraRo.Spring.Data;
using System;

namespace GalraRo.Entidades.Comum
{
    public class Item : DomainBaseRepository<Item, IItemRepository>
    {
        private string _nome;

        /// <summary>
        /// Protected, so outside code builds items through Criar; the defaults set here are what
        /// Criar's initializer then overrides.
        /// </summary>
        protected Item()
        {
            this.CriadoEm = DateTime.Now;

            /* Inicialização de valores */
            this.Escopo = (int)EnumEscopoItem.EnderecoEntrega;
            this.Observacao = string.Empty;
            this.CodigoItem = string.Empty;
            DefinirUsuarioCriacao();
        }

        public virtual int Codigo { get; set; }
        public virtual string Nome
        {
            // A stored name of "#Apagado#", ignoring surrounding spaces, reads as null; any other
            // value, including null, is returned untrimmed.
            get => _nome?.Trim() != "#Apagado#" ? _nome : null;
            set => _nome = value;
        }
        public virtual int CriadoPor { get; protected set; }

        public virtual int? AtualizadoPor { get; set; }

        public virtual DateTime? CriadoEm { get; set; }
        public virtual DateTime? AtualizadoEm { get; set; }
        public virtual int CID { get; set; }

        /// <summary>
        /// Escopo pode ser 1 (Parametrização) ou 7 (Endereço)
        /// </summary>
        public virtual int Escopo { get; set; }
        public virtual string CodigoItem { get; set; }

        public virtual string Observacao { get; set; }

        public override void SaveOrUpdate()
        {

            #region Salvar o OID

            // Elimina bug no caso da aplicacao enganar o CC e preencher o OID de um registro novo. Então o CC tentará fazer UPDATE e não terá sucesso.
            if (this.Codigo <= 0)
            {
                // The OID is requested by this type's name, so a record that already has a
                // positive Codigo is updated rather than given a new key.
                this.Codigo = (int)ControlaOID.Repository.ObterNovoOID(this.GetType().Name);
            }

            #endregion

            DefinirUsuarioAtualizacao();
            this.AtualizadoEm = DateTime.Now;
            // Example: a scope below EnderecoEntrega that is not Parametrizacao becomes
            // EnderecoEntrega; Parametrizacao and anything at or above EnderecoEntrega are kept.
            if (Escopo < (int)EnumEscopoItem.EnderecoEntrega && Escopo != (int)EnumEscopoItem.Parametrizacao)
            {
                Escopo = (int)EnumEscopoItem.EnderecoEntrega;
            }
            if(Observacao == null)
            {
                Observacao = string.Empty;
            }
            base.SaveOrUpdate();
            base.Flush();
        }

        private void DefinirUsuarioCriacao()
        {
            if (UsuarioLogado.Current != null)
            {
                // Uses the logged user's OidUsuario credential when it is greater than zero,
                // otherwise 1; with no logged user the else branch also gives 1.
                CriadoPor = (UsuarioLogado.Current != null && UsuarioLogado.Current?.UserCredential?.GetData<int>("OidUsuario") > 0 ? UsuarioLogado.Current?.UserCredential?.GetData<int>("OidUsuario") : 1) ?? 1;
            }
            else
            {
                CriadoPor = 1;
            }
        }

        private void DefinirUsuarioAtualizacao()
        {
            // Same rule as creation: the current user's OidUsuario when positive, else 1.
            AtualizadoPor = ((UsuarioLogado.Current != null && UsuarioLogado.Current?.UserCredential?.GetData<int>("OidUsuario") > 0) ? UsuarioLogado.Current?.UserCredential?.GetData<int>("OidUsuario") : 1) ?? 1;
        }
        /// <summary>
        /// Cria um item, em branco ou não.
        /// </summary>
        /// <param name="nome">Nome do item</param>
        /// <param name="cid">CID do item</param>
        /// <returns>Item</returns>
        public static Item Criar(string nome, int cid, int escopo, string codigoItem = null, bool persistirItem = true)
        {
            var result = new Item() 
            { 
                Codigo = (int)ControlaOID.Repository.ObterNovoOID(), 
                Nome = nome,
                CID = cid,
                Escopo = escopo,
                CodigoItem = string.IsNullOrEmpty(codigoItem) ? null : codigoItem
            };

            if (result.Escopo < (int)EnumEscopoItem.EnderecoEntrega && result.Escopo != (int)EnumEscopoItem.Parametrizacao)
            {
                result.Escopo = (int)EnumEscopoItem.EnderecoEntrega;
            }
            
            if(result.Observacao == null)
            {
                result.Observacao = string.Empty;
            }
            
            // With persistirItem false the item is returned with an OID but unsaved, so the caller
            // must save it.
            if (persistirItem)
            {
                result.SaveOrUpdate();
            }

            return result;
        }
    }
}
