/*
 * A per-call WCF service that decides whether a branch, date and route still has load capacity.
 * VerificarDisponibilidadeCapacidadeDeCarga validates the filters and reads the registered
 * capacity and the committed amount from the repository. It then fills a contract with flags for
 * allow, block or ask for a password. ProximaDisponibilidadeCapacidadeDeCarga calls it repeatedly,
 * rewriting the same filter object's DataPrevisao with each candidate date. It returns the first
 * date that has a registered capacity and is allowed.
 */
using NHibernate.Linq;
using GalraRo.Application.Orcamento.Interfaces.CapacidadeCarga;
using GalraRo.Domain.Orcamento.Contracts.CapacidadeCarga;
using GalraRo.Domain.Orcamento.Interfaces.Repositories.CapacidadeCarga;
using GalraRo.Domain.Orcamento.Interfaces.Rules.CapacidadeCarga;
using GalraRo.Integracao.Contratos;
using GalraRo.Spring.Data;
using System;
using System.Data;
using System.ServiceModel;
using Spring.Transaction.Interceptor;
using CapacidadeCargaEntidade = GalraRo.Domain.Orcamento.Entities.CapacidadeCarga.CapacidadeCarga;

namespace GalraRo.Application.Orcamento.Services.CapacidadeCarga
{
    [ServiceBehavior(AddressFilterMode = AddressFilterMode.Any, InstanceContextMode = InstanceContextMode.PerCall)]
    public class CapacidadeCargaService : ICapacidadeCargaService
    {
        /// <summary>
        /// The Spring interceptor runs the method in a read-uncommitted transaction, so the counts
        /// may include data that other transactions have not committed.
        /// </summary>
        [Transaction(IsolationLevel.ReadUncommitted)]
        public CapacidadeCargaContract VerificarDisponibilidadeCapacidadeDeCarga(VerificarDisponibilidadeContract filtros)
        {
            if (filtros == null)
                throw new ArgumentNullException("Parâmetro (" + typeof(VerificarDisponibilidadeContract).Name + ") não informado.");
            if (string.IsNullOrEmpty(filtros.Filial))
                throw new ArgumentNullException("Parâmetro (Filial) não informado.");
            if (filtros.DataPrevisao == DateTime.MinValue)
                throw new ArgumentNullException("Parâmetro (DataPrevisao) não informado.");
            if (string.IsNullOrEmpty(filtros.Rota))
                throw new ArgumentNullException("Parâmetro (Rota) não informado.");

            // These defaults are what the caller gets when no capacity is registered: the answer
            // is allowed, nothing is blocked, and FilialDataComCadastroCapacidade stays false.
            var contract = new CapacidadeCargaContract
            {
                BloquearDataPrevista = false,
                FilialDataComCadastroCapacidade = false,
                PedirSenhaLiberarDisponibilidade = false,
                Resposta = true
            };

            //Verifica se existe cadastrada capacidadecarga para filial, data, rota
            CapacidadeCargaDaRotaContract capacidadeCargaDaRota = DomainBase<CapacidadeCargaEntidade, ICapacidadeCargaRepository, ICapacidadeCargaRules>.Repository.ObterCapacidadeCargaDaRota(filtros);

            //Se possuir cadastrado
            if (capacidadeCargaDaRota != null && capacidadeCargaDaRota.IDCapacidadeCarga > 0)
            {
                //Capacidade carga existe cadastrada
                contract.FilialDataComCadastroCapacidade = true;

                //Verificar capacidade comprometida
                int capacidadeComprometida = DomainBase<CapacidadeCargaEntidade, ICapacidadeCargaRepository, ICapacidadeCargaRules>.Repository.ObterCapacidadeComprometida(filtros);

                // This is the full case, where the committed amount reaches capacity plus the
                // allowed overflow. With capacity 100, overflow 10 and 110 committed, the answer
                // is refused, the date is blocked and ExisteEncaixe is true. With overflow 0 and
                // 100 committed, ExisteEncaixe is false.
                if (capacidadeComprometida >= capacidadeCargaDaRota.CapacidadeDaCarga + capacidadeCargaDaRota.EncaixePermitido)
                {
                    contract.Resposta = false;
                    contract.BloquearDataPrevista = true;
                    contract.ExisteEncaixe = true;
                    if (!(capacidadeCargaDaRota.EncaixePermitido > 0))
                    {
                        contract.ExisteEncaixe = false;
                    }
                }
                else
                {
                    // Here the committed amount is below capacity plus overflow, and only the base
                    // capacity is checked. With capacity 100, overflow 10 and 105 committed, the
                    // available amount is -5, so the answer is refused and a password is
                    // requested. With 80 committed, the available amount is 20 and the answer
                    // stays allowed.
                    var totalDisponivel = capacidadeCargaDaRota.CapacidadeDaCarga - capacidadeComprometida;
                    if (totalDisponivel <= 0)
                    {
                        //consultor tem que ter permissao pra estourar
                        contract.Resposta = false;
                        contract.PedirSenhaLiberarDisponibilidade = true;
                    }
                }
            }//FimSe possuir cadastrado
            return contract;
        }

        /// <summary>
        /// The caller's filtros.DataPrevisao is overwritten and is left at the last date checked.
        /// The filter validation in VerificarDisponibilidadeCapacidadeDeCarga runs again for every
        /// candidate date.
        /// </summary>
        public string ProximaDisponibilidadeCapacidadeDeCarga(VerificarDisponibilidadeContract filtros)
        {
            //Verifica se existe cadastrada capacidadecarga para filial, data, rota
            var datasCapacidade = DomainBase<CapacidadeCargaEntidade, ICapacidadeCargaRepository, ICapacidadeCargaRules>.Repository.ObterProximasDatasCapacidadeCargaDaRota(filtros);
            foreach (var datacapacidade in datasCapacidade)
            {
                //Verifica se existe a data e se tem capacidade para receber
                filtros.DataPrevisao = datacapacidade;
                var contract = VerificarDisponibilidadeCapacidadeDeCarga(filtros);

                // Both flags are required, because a date with no registered capacity also returns
                // Resposta true by default.
                if (contract.Resposta == true && contract.FilialDataComCadastroCapacidade == true)
                {
                    return datacapacidade.ToShortDateString();
                }
            }

            //Caso nao ache nas datas maiores, verifica a partir de hoje
            filtros.DataPrevisao = DateTime.Now;
            // This is the second pass. It repeats the same search with the candidate dates queried
            // from the current moment instead of the caller's date.
            var datasCapacidadeTraz = DomainBase<CapacidadeCargaEntidade, ICapacidadeCargaRepository, ICapacidadeCargaRules>.Repository.ObterProximasDatasCapacidadeCargaDaRota(filtros);
            foreach (var datacapacidade in datasCapacidadeTraz)
            {
                //Verifica se existe a data e se tem capacidade para receber
                filtros.DataPrevisao = datacapacidade;
                var contract = VerificarDisponibilidadeCapacidadeDeCarga(filtros);

                if (contract.Resposta == true && contract.FilialDataComCadastroCapacidade == true)
                {
                    return datacapacidade.ToShortDateString();
                }
            }

            // When neither pass finds a date, today's date is returned. ToShortDateString formats
            // dates with the current culture.
            return DateTime.Now.ToShortDateString();
        }
    }
}
