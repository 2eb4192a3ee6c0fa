/*
 * Extra value attached to an Item and typed by a Categoria. Object references sit beside the raw
 * OidItem and OidTipo integers, along with value, description, Padrao, Restricao, Maximo and an
 * Aditivo list.
 */
using System.Collections.Generic;
using GalraRo.Repositorios.Comum;
using GalraRo.Spring.Data;
using Spring.Util;

namespace GalraRo.Entidades.Comum
{
	public class DadoAdicional : DomainBaseRepository<DadoAdicional, IDadoAdicionalRepository>
	{
		#region Atributo

		public virtual int Codigo { get; set; } 
		public virtual Item Item { get; set; }	
		public virtual int OidItem { get; set; }	
		public virtual Categoria Tipo { get; set; }
		public virtual int OidTipo { get; set; }
		public virtual string Valor { get; set; }	
		public virtual string Descricao { get; set; }	
		public virtual string Padrao { get; set; }	
		public virtual int Restricao { get; set; }	
		public virtual int Maximo { get; set; }
		public virtual IList<Aditivo> Aditivos { get; set; } 


		#endregion
	}
}
