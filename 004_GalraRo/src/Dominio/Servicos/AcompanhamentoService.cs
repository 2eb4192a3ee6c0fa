/*
 * Exposes the lookup and recording of follow-up entries (Acompanhamento) for purchase orders as a
 * per-call WCF service. Searching passes the filter contract straight to the Acompanhamento
 * repository and maps the entities it returns to contracts. Saving first loads the OrdemCompra and
 * writes an entry of type Orcamento only when that order exists.
 */
using GalraRo.Cliente.Contratos;
using GalraRo.Comum;
using GalraRo.Comum.Contratos;
using GalraRo.Comum.Servicos;
using GalraRo.Core.Exceptions;
using GalraRo.Data.Pagging;
using GalraRo.Entidades.Comum;
using GalraRo.Repositorios.Comum;
using GalraRo.Spring.Data;

using Spring.Transaction;
using Spring.Transaction.Interceptor;

using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using GalraRo.Core;
using GalraRo.Entidades.Compra;
using GalraRo.Repositorios.Compra;

namespace GalraRo.Dominio.Servicos
{
    /// <summary>
	/// Serviço 'AcompanhamentoService'.<br />
    /// </summary>
    [ServiceBehavior(AddressFilterMode = AddressFilterMode.Any, InstanceContextMode = InstanceContextMode.PerCall)]
    public class AcompanhamentoService : IAcompanhamentoService
    {
        /// <see cref="IAcompanhamentoService.PesquisarAcompanhamento"/>
        public IEnumerable<AcompanhamentoContract> PesquisarAcompanhamento(PesquisarAcompanhamentoContract filtros)
        {
            var lista = DomainBaseRepository<Acompanhamento, IAcompanhamentoRepository>.Repository.PesquisarAcompanhamento(filtros);
            // The null-conditional makes the method return null, not an empty list, when the
            // repository returns null; otherwise each entity is mapped to AcompanhamentoContract.
            return lista?.TransformList<AcompanhamentoContract>();
        }

        /// <see cref="IAcompanhamentoService.SalvarAcompanhamento"/>
        public bool SalvarAcompanhamento(SalvarAcompanhamentoContract salvarAcompanhamento)
        {
            // The contract's Oid is used as the purchase order key; an unknown key makes the
            // method return false and write nothing.
            OrdemCompra ordem = DomainBaseRepository<OrdemCompra, IOrdemCompraRepository>.Repository.Get(salvarAcompanhamento.Oid);
            if (ordem == null)
                return false;

            // The entry is always tagged TipoAcompanhamento.Orcamento, tied to the loaded order's
            // Oid, and carries the caller's observation as its text.
            DomainBaseRepository<Acompanhamento, IAcompanhamentoRepository>.Repository.Gravar(TipoAcompanhamento.Orcamento, ordem.Oid, salvarAcompanhamento.Observacao);
            return true;
        }
    }
}
