/*
 * Exposes a WCF operation that loads every TipoPesquisa record and returns it mapped to contracts.
 */
namespace GalraRo.Venda.Servicos
{
    using System.Collections.Generic;
    using System.ServiceModel;
    using GalraRo.Core;
    using GalraRo.Data;
    using GalraRo.Domain.Orcamento.Interfaces.Repositories.Venda.SimulacaoPreco;
    using GalraRo.Entidades.Venda.SimulacaoPreco;
    using GalraRo.Spring.Data;
    using Venda.Contratos.Orcamento;

    [ServiceBehavior(
        AddressFilterMode = AddressFilterMode.Any,
        InstanceContextMode = InstanceContextMode.PerCall
    )]
    public class TipoPesquisaService : ITipoPesquisaService
    {
        #region ITipoPesquisaService Members

        public IList<TipoPesquisaContract> Listar()
        {
            IList<TipoPesquisa> lista = DomainBaseRepository<TipoPesquisa, ITipoPesquisaRepository>.Repository.LoadAll();
            // A null result from LoadAll stays null; otherwise each entity is mapped to a
            // TipoPesquisaContract.
            return lista?.TransformList<TipoPesquisaContract>();
        }

        #endregion
    }
}
