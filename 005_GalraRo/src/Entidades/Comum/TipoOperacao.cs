/*
 * TipoOperacao is an operation type placed in a hierarchy by HierarquiaMascara. Its ancestors,
 * descendants, interference values and branch budgets are held as lists. The group checks read
 * only the first character of the mask. TestarIntegracao asks the repository about this Oid and a
 * given integration.
 */
using System;
using System.Collections.Generic;
using GalraRo.Comum;
using GalraRo.Comum.Contratos;
using GalraRo.Core;
using GalraRo.Core.Exceptions;
using GalraRo.Core.Reflection;
using GalraRo.Entidades.Empresa;
using GalraRo.Repositorios.Comum;
using GalraRo.Spring.Data;
using GalraRo.Entidades.Produto;
using GalraRo.Fiscal.Contratos;
using GalraRo.Repositorios.Produto;

namespace GalraRo.Entidades.Comum
{
	/// <summary>
	/// Classe responsável pela tabela de tpo
	/// </summary>
	public class TipoOperacao : DomainBaseRepository<TipoOperacao, ITipoOperacaoRepository>
	{
        #region Construtores


        #endregion
        #region Propriedades
        
		public virtual bool AceitaLancamento { get; set; } 
		public virtual string Codigo { get; set; } 
		/// <summary>
		/// When parameter TPO_POR_CODIGO_REDUZIDO equals "S", the text is code, name and mask, for
		/// example "10 - Venda - 2.1". Otherwise it is mask then name, as in "2.1 - Venda".
		/// </summary>
		public virtual string Descricao { get { return Parametro.Igual("TPO_POR_CODIGO_REDUZIDO", "S", false) ? this.Codigo + " - " + this.Nome + " - " +this.HierarquiaMascara : this.HierarquiaMascara + " - " + this.Nome; } } 
		public virtual IList<GalraRo.Entidades.Empresa.FilialOrcamento> Filiais { get; set; } 
		public virtual string HierarquiaMascara { get; set; } 
		public virtual string HierarquiaNumero { get; set; } 
		public virtual IList<TipoOperacaoInterferencia> Interferencias { get; set; } 
		public virtual string Nome { get; set; } 
		public virtual int Oid { get; set; }
		public virtual DateTime AtualizadoEm { get; set; } 
		public virtual IList<TipoOperacaoHierarquia> TiposOperacaoAscendentes { get; set; } 
		public virtual IList<TipoOperacaoHierarquia> TiposOperacaoDescendentes { get; set; }

        #endregion
        #region Métodos

        public virtual bool TestarIntegracao(int oidIntegracao)
        {
            return Repository.TestarIntegracao(this.Oid, oidIntegracao);
        }

        public virtual bool GrupoCompra()
        {
            // Only the prefix is checked, so the masks "1", "1.2" and "12" all count. A null mask
            // throws.
            return HierarquiaMascara.StartsWith("1");
        }

        public virtual bool GrupoVenda()
        {
            return HierarquiaMascara.StartsWith("2");
        }

        public virtual bool GrupoOutrasSaidas()
        {
            return HierarquiaMascara.StartsWith("8");
        }

        public virtual bool GrupoTransferencia()
        {
            return HierarquiaMascara.StartsWith("9");
        }

        #endregion
		
	}
}
