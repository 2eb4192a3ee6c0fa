/*
 * A pre-sale record that saves itself through its repository base class, keeps a lazily created
 * item list and compares by Id once saved. Items should be added through AdicionaItemPrevenda so
 * each one points back to its pre-sale; saving stamps the creation date once and then flushes.
 */
using System;
using System.Collections.Generic;
using Spring.Context;

namespace GalraRo.Entidades.Venda
{
    public class PreVenda : GalraRo.Spring.Data.DomainBaseRepository<PreVenda, GalraRo.Repositorios.Venda.Orcamento.IPreVendaRepository>, GalraRo.Core.ITransformable
    {
        public virtual int Id { get; set; }
        public virtual string Descricao { get; set; }
        public virtual string CodigoVendedor { get; set; }
        public virtual DateTime? DataCriacao { get; set; }
        public virtual int? NumPed { get; set; }
        private IList<ItemPreVenda> _itensPreVenda;
        public virtual IList<ItemPreVenda> ItensPreVenda
        {
            // Created on first read, so callers never see null; there is no setter to replace the
            // list.
            get => _itensPreVenda ?? (_itensPreVenda = new List<ItemPreVenda>());
        }
        public virtual int QuantidadeItens
        {
            get { 
                return ItensPreVenda.Count;
            }
        }

        private IList<GalraRo.Entidades.Produto.Produto> _produtos;


        public virtual bool Transforming { get; set; }

        public override bool Equals(Object obj)
        {
            // Unsaved instances have Id 0, so two new pre-sales are equal only when they are the
            // same object.
            return ReferenceEquals(this, obj) || (obj is PreVenda other && Id != 0 && Id == other.Id);
        }


        public override int GetHashCode()
        {
            // The hash changes once a new instance receives its Id, so it should not sit in a hash
            // set before saving.
            return Id.GetHashCode();
        }

        public override void SaveOrUpdate()
        {
            // Stamped on the first save only, using local time.
            if (DataCriacao == null)
                DataCriacao = DateTime.Now;
            base.SaveOrUpdate();
            Flush();
        }

        public virtual void AdicionaItemPrevenda(ItemPreVenda itemPrevenda)
        {
            // The back-reference is set before the item joins the list, so both sides of the
            // relation agree.
            itemPrevenda.PreVenda = this;
            ItensPreVenda.Add(itemPrevenda);
        }
    }
}
