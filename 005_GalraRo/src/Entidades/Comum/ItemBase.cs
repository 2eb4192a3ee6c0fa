/*
 * ItemBase puts a typed entity on top of a shared Item record: the first save, or any call that
 * needs the item, creates and persists an Item and copies its Codigo and Escopo, so both share one
 * key. Aditivos hold extra values keyed by a DadoAdicional code and are created on demand against
 * that Item. Saves normalize Escopo and Observacao as Item does and flush at once.
 */
using GalraRo.Repositorios.Comum;
using GalraRo.Core.Logging;
using GalraRo.Spring.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace GalraRo.Entidades.Comum
{
    public abstract class ItemBase<T, R> : DomainBaseRepository<T, R> where R : class, GalraRo.Data.IRepositoryBase<T>
    {
        private string _nome;

        public ItemBase(int cid, int escopo) 
        {
            this.CID = cid;                    
            this.Escopo = escopo;
            this.Observacao = string.Empty;
        }
        public virtual int Codigo { get; set; }
        /// <summary>
        /// Falls back to the linked Item's name when none was set and caches it, so later changes
        /// to Item.Nome are not seen here.
        /// </summary>
        public virtual string Nome { get { return _nome ?? (_nome = Item?.Nome); } set { _nome = value; } }
        public virtual int CID { get; set; }
        public virtual int Escopo { get; set; }
        public virtual Item Item { get; set; }
        public virtual IList<Aditivo> Aditivos { get; set; }
        public virtual string Observacao { get; set; }

        protected virtual void CriarItem()
        {
            // Runs only while Item is null; Item.Criar persists the new item by default, so it
            // exists before this entity is saved.
            if (this.Item == null)
            {
                this.Item = GalraRo.Entidades.Comum.Item.Criar(this.Nome, this.CID, this.Escopo);

                Codigo = Item.Codigo;
                Observacao = string.Empty;
                // After the item is created, Escopo takes the item's scope, so both agree.
                Escopo = Item.Escopo;
            }
        }

        protected virtual void DefinirCodigoItem(string codigoItem)
        {
            // Ensures the item exists, then saves the item itself, not this entity.
            CriarItem();
            this.Item.CodigoItem = codigoItem;
            Item.SaveOrUpdate();
        }

        public override void SaveOrUpdate()
        {
            // Creating the item first gives this entity its Codigo before the base save.
            CriarItem();

            if (Escopo < (int)EnumEscopoItem.EnderecoEntrega  && Escopo != (int)EnumEscopoItem.Parametrizacao)
            {
                Escopo = (int)EnumEscopoItem.EnderecoEntrega;
            }
            if(this.Observacao == null)
            {
                this.Observacao = string.Empty;
            }
            base.SaveOrUpdate();
            base.Flush();
        }

        private Aditivo CriarOuObterAditivo(int codigosDadoAdicional)
        {
            
            #region Recuperar Aditivo

            Aditivos = Aditivos ?? new List<Aditivo>();

            // Returns the first match, so repeated calls with one code reuse the same Aditivo.
            var result = Aditivos.FirstOrDefault(a => a.DadoAdicional.Codigo == codigosDadoAdicional);

            if (result == null)
            {
                var dadoAdicional = DadoAdicional.Repository.Get(codigosDadoAdicional);

                CriarItem();

                // The new Aditivo is only added to the list here; the AtualizarAditivo overloads
                // set its value and save it.
                result = new Aditivo(dadoAdicional, this.Item);
                Aditivos.Add(result);
            }
            #endregion
            return result;

        }

        protected virtual void AtualizarAditivo(int codigosDadoAdicional, string valor)
        {
            var result = CriarOuObterAditivo(codigosDadoAdicional);

            if (result == null)
            {
                return;
            }
            result.ValorTexto = valor;
            result.SaveOrUpdate();
        }

        protected virtual void AtualizarAditivo(int codigosDadoAdicional, DateTime? data)
        {
            var result = CriarOuObterAditivo(codigosDadoAdicional);

            if (result == null)
            {
                return;
            }
            result.ValorDataHora = data;
            result.SaveOrUpdate();
        }

        protected string ObterAditivoTexto(int codigoDadoAdicional)
        {
            // Reads only what is already loaded: null when the list is null or has no match, and
            // nothing is created.
            return Aditivos?.FirstOrDefault(a => a.DadoAdicional.Codigo == codigoDadoAdicional)?.ValorTexto;
        }
    }
}
