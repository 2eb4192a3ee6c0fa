using System.Collections.Generic;
using GalraRo.Comum.Contratos;
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Data.Pagging;
using GalraRo.Entidades.Vendedor;
using GalraRo.Vendedor.Contratos;

namespace GalraRo.Repositorios.Vendedor
{
  /// <summary>
  /// Resolved by the object name "VendedorRepository", so renaming that string breaks lookups of
  /// this contract.
  /// </summary>
  [ObjectMap("VendedorRepository")]
  [FenixWrapperDependent]
  public interface IVendedorRepository : IRepositoryBase<Entidades.Vendedor.Vendedor>
  {
    /// <summary>
    /// Verifica se um vendedor é gerente de outro vendedor
    /// </summary>
    /// <param name="codigoGerente">string com o código do vendedor gerente</param>
    /// <param name="codigoVendedor">string com o código do?vendedor?</param>
    bool GerenteVendedor(string codigoGerente, string codigoVendedor);

    /// <summary>
    /// Obter uma coleção de Vendedor
    /// </summary>
    /// <param name="codigoFilial">Filtro para Obter vendedor por filial</param>
    /// <param name="relaciona">  True = Traz somente com relacionamento, False = Traz Somente sem Relacionamento NULL = traz todos</param>
    /// <param name="trazerInativos">Definie se deve trazer os vendedores inativos, O default do parametro é false</param>
    IList<VendedorContract> Obter(string codigoFilial = null, bool? relaciona = null, bool? trazerInativos = false);

    /// <summary>
    /// Returns a page of entities rather than contracts, unlike the filtered Obter overload.
    /// </summary>
    PageMessage<Entidades.Vendedor.Vendedor> Listar(FiltrosListarVendedoresContract filtros);

    /// <summary>
    /// Listar os Vendedores por filialçFIlial
    /// </summary>
    IList<Entidades.Vendedor.Vendedor> ListarPorFilial(string codigoFilial);
    IList<Entidades.Vendedor.Vendedor> ListarPorNome(string nome);
    IList<Entidades.Vendedor.Vendedor> ListarPorNomePessoa(string nome);
    /// <summary>
    /// Takes the seller's code and returns the sellers tied to it. Seller codes are strings here,
    /// while person codes are doubles.
    /// </summary>
    IList<Entidades.Vendedor.Vendedor> ListarSubordinadosVendedor(string codigoVendedor);

    /// <summary>
    /// lista os vendedores de acordo com o codigo do vendedor gerente.
    /// </summary>
    IList<Entidades.Vendedor.Vendedor> ListarSubordinadosVendedorPorFilial(string codigoVendedor, object codigoFilial);
    IList<Entidades.Vendedor.Vendedor> ListarVendedoresRelacionados();
    /// <summary>
    /// Keyed by seller code. The double overload below is keyed by person code, so the argument
    /// type picks which lookup runs.
    /// </summary>
    Entidades.Vendedor.Vendedor Obter(string codigo);
    /// <summary>
    /// Buscar um vendedor por Código
    /// </summary>
    /// <param name="codigoPessoa">Código da Pessoa</param>
    /// <returns>Vendedor associado ao código informado</returns>
    Entidades.Vendedor.Vendedor Obter(double codigoPessoa);

    /// <summary>
    /// Metodo para retornar o email principal do Vendedor caso tenha.
    /// </summary>
    string ObterEmailPrincipal(string codigoVendedor);

    /// <summary>
    /// Finds a seller from the given password string alone, with no seller code supplied.
    /// </summary>
    Entidades.Vendedor.Vendedor ObterPorSenha(string senha);

    /// <summary>
    /// Verifica se o usuário informado é gerente
    /// </summary>
    bool Gerente(string codigoVendedor);
  }
}
