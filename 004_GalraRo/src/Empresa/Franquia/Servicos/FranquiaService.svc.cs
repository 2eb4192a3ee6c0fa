/*
 * Exposes franchise lookups over WCF: valid loads for a franchise document number and the
 * logged-in user, a message code for an NCM code, and product offer groups for a franchise. Each
 * method runs under a Spring transaction attribute with read-uncommitted isolation. Each delegates
 * to an entity repository or to the offer service, and returns null when that source returns null.
 */
using Spring.Transaction.Interceptor;
using GalraRo.Core;
using GalraRo.Data.Pagging;
using GalraRo.Empresa.Franquia.Contratos;
using GalraRo.Empresa.Franquia.Servicos;
using GalraRo.Entidades.Comum;
using GalraRo.Entidades.Empresa.Franquia;
using GalraRo.Entidades.Fiscal;
using GalraRo.Produto.Contratos.Preco;
using GalraRo.Produto.Servicos;
using GalraRo.Repositorios.Comum;
using GalraRo.Repositorios.Fiscal;
using GalraRo.Security;
using GalraRo.Spring;
using GalraRo.Spring.Data;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;

namespace GalraRo.Empresa.Franquia.Servicos
{
    /// <summary>
    /// PerCall creates a new service instance for every request.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerCall, AddressFilterMode = AddressFilterMode.Any)]
	public class FranquiaService : IFranquiaService
	{
		#region IFranquiaService Members

		[Transaction(System.Data.IsolationLevel.ReadUncommitted)]
		public IList<CargaContract> ListarCargasValidas(string numeroCnpjFranquia)
		{
			int oidUsuario = UsuarioLogado.Current.UserCredential.Data?.OidUsuario;
			IList<Carga> entidades = Carga.ListarValidas(numeroCnpjFranquia, oidUsuario);
			// A null list from the entity stays null for the caller instead of becoming an empty
			// list.
			return entidades != null
					   ? entidades.TransformList<CargaContract>()
					   : null;
		}

		[Transaction(System.Data.IsolationLevel.ReadUncommitted)]
		public string BuscarCodigoMensagem(string codigoNCM)
		{
			var msg = ClassificacaoFiscal.Repository.BuscarCodigoMensagem(codigoNCM);

			return msg;
		}
        #endregion IFranquiaService Members

        [Transaction(System.Data.IsolationLevel.ReadUncommitted, ReadOnly = true)]
        public IList<OfertaProdutoContract> ListarGruposOfertasValidas(string codigoProduto, string numeroCpfCnpjFranquia)
        {
            // The sales area and promotion branch are both looked up from the same franchise
            // document number.
            var idAreaVenda = Pessoa.Repository.ObterCodigoAreaVendaFranquia(numeroCpfCnpjFranquia);
            var codigoFilial = Pessoa.Repository.ObterCodigoFilialPromocaoFranquia(numeroCpfCnpjFranquia);
            IOfertaService ofertaService = ObjectFactory.GetObject<IOfertaService>();
            // A missing area or an empty branch code becomes a null filter. Only page 1 of at most
            // 100 offers is requested, so any offers beyond the first 100 are not returned.
            FiltrosListarOfertasProdutoContract filtros = new FiltrosListarOfertasProdutoContract()
            {
                CodigoProduto = codigoProduto,
                CodigosAreaVenda = idAreaVenda != null ? new List<int> { idAreaVenda.Value } : null,
                CodigoFilial = !string.IsNullOrEmpty(codigoFilial) ? codigoFilial : null,
                NumeroPagina = 1,
                TamanhoPagina = 100
            };

            PageMessage<OfertaProdutoContract> result = ofertaService.ListarOfertasProduto(filtros);

            // A null page gives null. Otherwise the page's entities are copied into a list.
            return result != null ? result.Entities.ToList() : null;
        }
    }
}
