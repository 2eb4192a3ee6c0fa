/*
 * Exposes customer service records (Atendimento) and activities over WCF. It loads domain entities
 * through their static repository or factory methods, changes them, persists them with
 * SaveOrUpdate and maps them to contract types with Transform. PerCall gives each call its own
 * instance, so no state is shared between calls, and every method runs in a declarative
 * transaction that is read-only for queries.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.ServiceModel;
using GalraRo.Core;
using GalraRo.Core.Exceptions;
using GalraRo.Cliente.Contratos.Atendimento;
using GalraRo.Entidades.Cliente.Atendimento;
using GalraRo.Spring.Data;
using Spring.Transaction.Interceptor;
using GalraRo.Data.Pagging;

namespace GalraRo.Cliente.Servicos
{
    [ServiceBehavior(AddressFilterMode = AddressFilterMode.Any, InstanceContextMode = InstanceContextMode.PerCall)]
    public class AtendimentoService : IAtendimentoService
    {
        [TransactionAttribute(IsolationLevel.ReadUncommitted, ReadOnly = true)]
        public PageMessage<AtendimentoContract> Listar(FiltrosListarAtendimentoContract filtros)
        {
            var page = Atendimento.Repository.Listar(filtros);
            // A null page from the repository is passed on as null rather than as an empty page.
            return page == null ? null : page.Transform<PageMessage<AtendimentoContract>>();
        }

        [TransactionAttribute(IsolationLevel.ReadUncommitted, ReadOnly = false)]
        public void DefinirLeitura(int codigoAtendimento, bool lido)
        {
            // DefinirLido returns an object whose SaveOrUpdate persists the flag inside this
            // writable transaction.
            var atendimento = Atendimento.Obter(codigoAtendimento);
            // ReSharper disable once PossibleNullReferenceException
            atendimento.DefinirLido(lido).SaveOrUpdate();
        }

        [TransactionAttribute(IsolationLevel.ReadUncommitted, ReadOnly = true)]
        public AtendimentoContract Obter(int codigo)
        {
            var atendimento = Atendimento.Obter(codigo);
            return atendimento == null ? null : atendimento.Transform<AtendimentoContract>();
        }

        [TransactionAttribute(IsolationLevel.ReadUncommitted, ReadOnly = false)]
        public void Salvar(SalvarAtendimentoContract contract)
        {
            // A Codigo value means editing an existing record; without one, a new record is
            // created from client, activity and reason.
            var atendimento = contract.Codigo.HasValue ? 
                Atendimento.Repository.Get(contract.Codigo.Value) : 
                Atendimento.Criar(contract.CodigoCliente, contract.CodigoAtividade, contract.CodigoMotivo);

            // The two null checks tell a failed creation apart from an unknown code.
            if (atendimento == null && !contract.Codigo.HasValue)
                throw new DomainLayerException("Não foi possível criar uma instância de Atendimento");
            if (atendimento == null && contract.Codigo.HasValue)
                throw new DomainLayerException(string.Format("Atendimento {0} não encontrado", contract.Codigo));

            // New records already received client, activity and reason from Criar, so only loaded
            // records are reassigned here.
            if (contract.Codigo.HasValue)
            {
                atendimento
                    .DefinirCliente(contract.CodigoCliente)
                    .DefinirAtividade(contract.CodigoAtividade)
                    .DefinirMotivo(contract.CodigoMotivo);
            }

            // Seller and order change only when supplied; otherwise the stored values stay.
            if (!string.IsNullOrEmpty(contract.CodigoVendedor))
                atendimento.DefinirVendedor(contract.CodigoVendedor);

            if (contract.NumeroPedido.HasValue)
                atendimento.DefinirPedido(contract.NumeroPedido.Value);

            // These four fields are always overwritten, so a null in the contract clears the
            // stored value.
            atendimento.Contato = contract.Contato;
            atendimento.DataProximoContato = contract.DataProximoContato;
            atendimento.Telefone = contract.Telefone;
            atendimento.Texto = contract.Texto;

            atendimento.SaveOrUpdate();
        }

        [TransactionAttribute(IsolationLevel.ReadUncommitted, ReadOnly = true)]
        public IList<AtividadeContract> ListarAtividadesPorDescricao(string descricao)
        {
            var result = Atividade.Repository.ListarPorDescricao(descricao);
            // A null list from the repository is returned as null.
            return result != null ? result.TransformList<AtividadeContract>() : null;
        }
    }
}
