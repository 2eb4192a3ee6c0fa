/*
 * Holds a product status code, description, type and commission percentage, and Salvar hands the
 * object to its repository's SaveOrUpdate without any checks.
 */
using GalraRo.Spring.Data;
using System;
using GalraRo.Repositorios.Produto;

namespace GalraRo.Entidades.Produto
{
    public class StatusProduto : DomainBaseRepository<StatusProduto, IStatusProdutoRepository>
    {
        public virtual String Codigo { get; set; }
        public virtual String Descricao { get; set; }
        public virtual String Tipo { get; set; }
        public virtual double PercentualComissao { get; set; }

        public virtual void Salvar()
        {
            Repository.SaveOrUpdate(this);
        }
    }     
}
