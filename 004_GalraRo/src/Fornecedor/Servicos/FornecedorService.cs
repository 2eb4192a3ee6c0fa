/*
 * Serves supplier data through a per-call WCF service: paged searches, lookups by code or
 * CPF/CNPJ, creating or updating a supplier, and updating its address or communications. Lookups
 * return null when nothing is found, and the update methods return silently for an unknown
 * supplier. Salvar loads the Pessoa or creates one in the supplier category, then applies the
 * name, company name, document and state registration. The Antecipa export reads one page of
 * suppliers, resolves the branch's company, builds each supplier's addresses and phone/e-mail
 * contacts, and logs against that company any supplier lacking a phone or an e-mail.
 */
namespace GalraRo.Fornecedor.Servicos
{
	using System.Collections;
	using System.Collections.Generic;
	using System.Data;
	using System.Linq;
	using System.ServiceModel;
	using Data.Pagging;
	using Domain.Orcamento.Contracts.Integracao;
	using Domain.Orcamento.Entities.Integracao;
	using Comum.Contratos;
	using Entidades.Comum;
	using Entidades.Fornecedor;
	using GalraRo.Repositorios.Comum;
	using GalraRo.Repositorios.Fornecedor;
	using Spring.Data;
    using Contratos;
    using Core;
    using GalraRo.Data;
    using Integracao.Repositorios;

    [ServiceBehavior(AddressFilterMode = AddressFilterMode.Any, InstanceContextMode = InstanceContextMode.PerCall)]
	public class FornecedorService : IFornecedorService
	{
		#region Implementation of IFornecedorService

		/// <summary>
		/// No transaction attribute is declared, and a null page from the repository is returned as
		/// null.
		/// </summary>
		public PageMessage<PedidoFornecedorContract> ConsultarPedidoFornecedor(PesquisaPedidoFornecedorContract pesquisa)
		{
			var result = DomainBaseNoRules<Entidades.Fornecedor.Fornecedor, IFornecedorRepository>.Repository.ConsultarPedidoFornecedor(pesquisa);
			return result != null ? result.Transform<PageMessage<PedidoFornecedorContract>>() : null;
		}

		public PageMessage<FornecedorContract> PesquisarFornecedor(PesquisaFornecedorContract pesquisa)
		{
			var result = DomainBaseNoRules<Entidades.Fornecedor.Fornecedor, IFornecedorRepository>.Repository.PesquisarFornecedor(pesquisa);
			return result != null ? result.Transform<PageMessage<FornecedorContract>>() : null;
		}

		[global::Spring.Transaction.Interceptor.Transaction(IsolationLevel.ReadUncommitted, ReadOnly = true)]
		public FornecedorContract Obter(int codigo)
		{
			// Reads through the Pessoa repository but returns a supplier contract.
			var result = DomainBaseRepository<Pessoa, IPessoaRepository>.Repository.Get(codigo);
			return result != null ? result.Transform<FornecedorContract>() : null;
		}

		[global::Spring.Transaction.Interceptor.Transaction(IsolationLevel.ReadUncommitted, ReadOnly = true)]
		public FornecedorContract ObterPorCpfCnpj(string numeroCpfCnpj)
		{
			var result = DomainBaseRepository<Pessoa, IPessoaRepository>.Repository.ObterPorCpfCnpj(numeroCpfCnpj);
			return result != null ? result.Transform<FornecedorContract>() : null;
		}

		[global::Spring.Transaction.Interceptor.Transaction(IsolationLevel.ReadUncommitted)]
		public int Salvar(FornecedorContract contract)
		{
			// When no Pessoa matches the code, a new one in the Fornecedor category is created, so
			// this method both inserts and updates.
			var pessoa = DomainBaseRepository<Pessoa, IPessoaRepository>.Repository.Obter(contract.Codigo, false)
			             ?? new Pessoa(Comum.CategoriaPessoa.Fornecedor);

			pessoa.Nome = contract.Nome;
			pessoa.RazaoSocial = contract.RazaoSocial;
			// CPF/CNPJ and state registration are set through entity methods instead of plain
			// property assignment.
			pessoa.DefinirCpfCnpj(contract.CpfCnpj);
			pessoa.DefinirInscricaoEstadual(contract.InscricaoEstadual);
			pessoa.SaveOrUpdate();
			// The code is read after SaveOrUpdate, so a new record returns whatever code the save
			// left on the entity.
			return pessoa.Codigo;
		}

		[global::Spring.Transaction.Interceptor.Transaction(IsolationLevel.ReadUncommitted)]
		public void AtualizarEndereco(int codigoFornecedor, EnderecoPessoaContract endereco)
		{
			var pessoa = DomainBaseRepository<Pessoa, IPessoaRepository>.Repository.Obter(codigoFornecedor, false);
			// An unknown supplier code is ignored without any error.
			if (pessoa == null) return;
			pessoa.AtualizarEndereco(endereco);
			pessoa.SaveOrUpdate();
		}

		[global::Spring.Transaction.Interceptor.Transaction(IsolationLevel.ReadUncommitted)]
		public void AtualizarComunicacao(int codigoFornecedor, ComunicacaoContract comunicacao)
		{
			var pessoa = DomainBaseRepository<Pessoa, IPessoaRepository>.Repository.Obter(codigoFornecedor, false);
			// An unknown supplier code is ignored without any error.
			if (pessoa == null) return;
			pessoa.AtualizarComunicacao(comunicacao);
			pessoa.SaveOrUpdate();
		}

        public IEnumerable<FornecedorContract> ObterFornecedoresParaOrdemDeCompra(int usuarioId)
        {
            // No transaction attribute is declared, and a null result from the repository is
            // returned as null.
            var result = DomainBaseNoRules<Entidades.Fornecedor.Fornecedor, IFornecedorRepository>.Repository.ObterFornecedoresParaOrdemDeCompra(usuarioId);
            return result != null ? result.TransformList<FornecedorContract>() : null;
        }

        /// <summary>
        /// Suppliers for the Antecipa integration, with their addresses and phone/e-mail contacts; a
        /// supplier lacking either contact is logged for the branch's company.
        /// </summary>
        [global::Spring.Transaction.Interceptor.Transaction(IsolationLevel.ReadUncommitted)]
        public IList<SupplierContract> ObterFornecedoresParaIntegracaoAntecipa(int oidFilial, string identificadorFornecedor, System.DateTime? dataInicial, System.DateTime? dataFinal, int oidFornecedor, int pagina, int tamanhoPagina)
        {
            // Paging and filtering are done by the repository; oidFilial is not passed to it.
            var fornecedores = DomainBaseNoRules<Entidades.Fornecedor.Fornecedor, IFornecedorRepository>.Repository.ObterFornecedoresParaIntegracaoAntecipa(identificadorFornecedor, dataInicial, dataFinal, oidFornecedor, pagina, tamanhoPagina);
            // The branch is loaded only to get its company, which every log entry in this call
            // uses.
            var oidEmpresa = DomainBaseNoRules<Entidades.Empresa.Filial, GalraRo.Repositorios.Empresa.IFilialRepository>.Repository.ObterPorOid(oidFilial).OidEmpresa;
            // Both landline and mobile entries count as a phone, both for the contact list and for
            // the log check.
            var telefones = new[] { Comum.TipoComunicacao.Telefone, Comum.TipoComunicacao.TelefoneCelular };
            var suppliers = new List<SupplierContract>();

            foreach (var fornecedor in fornecedores.Entities)
            {
                var supplier = fornecedor.Transform<SupplierContract>();
                // When the supplier has no address collection, Addresses stays null.
                supplier.Addresses = fornecedor.Enderecos?.TransformList<AddressSupplierContract>();
                // A null communication list is treated as empty, so Contacts is always a list; for
                // example, one mobile and one e-mail give two contacts, each named after the
                // supplier, with the communication code as a string Id.
                supplier.Contacts = (fornecedor.Comunicacoes ?? new List<Comunicacao>())
                    .Where(c => telefones.Contains(c.Tipo) || c.Tipo == Comum.TipoComunicacao.EmailComunicacao)
                    .Select(c => new ContactSupplierContract { Id = c.Codigo.ToString(), Name = fornecedor.Nome, Type = c.Tipo.ToString(), Value = c.Valor })
                    .ToList();

                // Comparing with true turns a null result into false, so a supplier with no
                // communication list counts as having neither a phone nor an e-mail.
                var achouTelefone = fornecedor.Comunicacoes?.Any(c => telefones.Contains(c.Tipo)) == true;
                var achouEmail = fornecedor.Comunicacoes?.Any(c => c.Tipo == Comum.TipoComunicacao.EmailComunicacao) == true;
                // The log is written for each supplier before it is added, so running the export
                // again writes the entries again.
                GravarLogAntecipacao(oidEmpresa, supplier, achouTelefone, achouEmail);
                suppliers.Add(supplier);
            }

            // Holds one entry per supplier on the page and is never null.
            return suppliers;
        }

        [global::Spring.Transaction.Interceptor.Transaction(IsolationLevel.ReadUncommitted)]
		private static void GravarLogAntecipacao(int oidEmpresa, SupplierContract supplier, bool achouTelefone,
		                                        bool achouEmail)
		{
			// Nothing is written when both a phone and an e-mail were found.
			if (!achouTelefone || !achouEmail)
			{
				var historico = "Fornecedor com dados de contato não cadastrado: ";

				// Missing both gives "…: Telfone e Email"; missing only the e-mail gives "…:
				// Email"; missing only the phone gives "…: Telfone".
				if (!achouTelefone)
					historico += "Telfone";

				if (!achouEmail)
				{
					if (!achouTelefone)
						historico += " e ";

					historico += "Email";
				}

				var logAntecipacao = new LogAntecipacao
				                     	{
				                     		Historico = historico,
				                     		OidEmpresa = oidEmpresa,
				                     		OidFornecedor = supplier.Oid
				                     	};

				logAntecipacao.SaveOrUpdate();
			    // Flushing right after the save sends each entry out inside the loop instead of
			    // leaving it pending.
			    logAntecipacao.Flush();
			}
		}


		#endregion
	}
}
