/*
 * Declares Atendimento repository operations on top of IRepositoryBase, adding one paged listing
 * driven by a FiltrosListarAtendimentoContract. The Entidade alias points at the Atendimento class
 * because the enclosing namespace has the same name.
 */
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Entidades.Cliente.Atendimento;
using GalraRo.Cliente.Contratos.Atendimento;
using GalraRo.Data.Pagging;
using Entidade = GalraRo.Entidades.Cliente.Atendimento.Atendimento;

namespace GalraRo.Repositorios.Cliente.Atendimento
{
    [ObjectMap("Cliente.Atendimento.AtendimentoRepository")]
    public interface IAtendimentoRepository: IRepositoryBase<Entidade>
    {
        PageMessage<Entidade> Listar(FiltrosListarAtendimentoContract filtros);
    }
}
