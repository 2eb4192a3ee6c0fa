/*
 * Manages exclusivity-control records, each keyed by a table name and a row Oid, that tie a row to
 * an application session and a workstation. Each call gets a new service instance (PerCall), so
 * the service keeps nothing between calls and all state lives in the ControleExclusividade
 * repository. Writes run under Spring's declarative transaction attribute at ReadUncommitted
 * isolation. Insert reports failure as false rather than as a fault, and removal reports true
 * whether or not a record existed.
 */
using GalraRo.Cliente.Contratos;
using GalraRo.Comum;
using GalraRo.Comum.Contratos;
using GalraRo.Comum.Servicos;
using GalraRo.Core.Exceptions;
using GalraRo.Data.Pagging;
using GalraRo.Domain.Orcamento.Contracts.Comum;
using GalraRo.Entidades.Comum;
using GalraRo.Repositorios.Comum;
using GalraRo.Spring.Data;

using Spring.Transaction;
using Spring.Transaction.Interceptor;

using System;
using System.Data;
using System.Linq;
using System.ServiceModel;
using GalraRo.Core;

namespace GalraRo.Dominio.Servicos
{
    /// <summary>
    /// Serviço 'ControleExclusividadeService'.<br />
    /// </summary>
    [ServiceBehavior(AddressFilterMode = AddressFilterMode.Any, InstanceContextMode = InstanceContextMode.PerCall)]
    public class ControleExclusividadeService : IControleExclusividadeService
    {
        /// <see cref="IControleExclusividadeService.ConsultarControleDeExclusividade"/>
        public ControleExclusividadeContract ConsultarControleDeExclusividade(string oidTabela, string nomeTabela)
        {
            var controleExclusividade = DomainBaseRepository<ControleExclusividade, IControleExclusividadeRepository>.Repository.ConsultarControleDeExclusividade(oidTabela, nomeTabela);
            // Returns null when no record exists for the table/Oid pair, so a null result means no
            // control is held for that row.
            return controleExclusividade != null ? controleExclusividade.Transform<ControleExclusividadeContract>() : null;
        }

        /// <see cref="IControleExclusividadeService.AdicionarControleDeExclusividade"/>
        [Transaction(IsolationLevel.ReadUncommitted)]
        public bool AdicionarControleDeExclusividade(string oidTabela, string nomeTabela, int sessaoAplicativo, string nomeEstacao)
        {
            // Starts as false, so any exception from the insert leaves the method returning false;
            // the result is true only when the repository reports that the insert succeeded.
            bool inseriu = false;
            try
            {
                inseriu = DomainBaseRepository<ControleExclusividade, IControleExclusividadeRepository>.Repository.Inserir(oidTabela, nomeTabela, sessaoAplicativo, nomeEstacao);
            }
            catch (Exception ex)
            {
                var msg = ex.Message;
            }

            return inseriu;
        }

        /// <see cref="IControleExclusividadeService.ExcluirControleDeExclusividade"/>
        [Transaction(IsolationLevel.ReadUncommitted)]
        public bool ExcluirControleDeExclusividade(string oidTabela, string nomeTabela)
        {
            // Deletion looks the record up by the same table/Oid pair first; when no record is
            // found, nothing is deleted.
            var controleExclusividade = DomainBaseRepository<ControleExclusividade, IControleExclusividadeRepository>.Repository.ConsultarControleDeExclusividade(oidTabela, nomeTabela);
            if (controleExclusividade != null)
                controleExclusividade.Delete();
            // True is returned whether or not a record existed, so the result does not tell the
            // caller that anything was removed.
            return true;
        }


        /// <see cref="IControleExclusividadeService.ExcluirRegistroPendenteOrcamento"/>
        [Transaction(IsolationLevel.ReadUncommitted)]
        public void ExcluirRegistroPendenteOrcamento(int numPedido)
        {
            // Removes the pending records linked to the given order number in one repository call,
            // inside the declared transaction.
            DomainBaseRepository<ControleExclusividade, IControleExclusividadeRepository>.Repository.ExcluirRegistroPendenteOrcamento(numPedido);
        }

        /// <see cref="IControleExclusividadeService.ExcluirRegistrosPendentes"/>
        [Transaction(IsolationLevel.ReadUncommitted)]
        public bool ExcluirRegistrosPendentes(bool somenteControleExclusividade = false)
        {
            // The flag is passed unchanged to the repository; callers that omit it get false, and
            // the method returns whatever the repository reports.
            return DomainBaseRepository<ControleExclusividade, IControleExclusividadeRepository>.Repository.ExcluirRegistrosPendentes(somenteControleExclusividade);
        }
    }
}
