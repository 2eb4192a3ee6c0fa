/*
 * Defines Pessoa access. It looks up franchise area and promotion branch by CNPJ, reads a person
 * by code, oid, CPF/CNPJ or classification, searches salespeople by name, and reads the commercial
 * address. It also lists a classification's people in pages.
 */
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Entidades.Comum;
using GalraRo.Data.Pagging;
using System.Collections;
using System.Collections.Generic;

namespace GalraRo.Repositorios.Comum
{
    [ObjectMap("PessoaRepository")]
    public interface IPessoaRepository : IRepositoryBase<Pessoa>
    {
        /// <summary>
        /// The nullable int result lets the call return no area code.
        /// </summary>
        int? ObterCodigoAreaVendaFranquia(string cnpjFranquia);
		string ObterCodigoFilialPromocaoFranquia(string cnpjFranquia);
        /// <summary>
        /// somenteLeitura defaults to false here but to true in ObterPorClassificacao.
        /// </summary>
        Pessoa Obter(int codigo, bool somenteLeitura = false);
        string ObterRazaoSocial(int oidItem);
        Pessoa ObterPorCpfCnpj(string numeroCpfCnpj);
        IList<Pessoa> ListarVendedoresPorNome(string nome);
        EnderecoPessoa ObterEnderecoComercial(int codigo);
        Pessoa ObterPorClassificacao(int codigo, int codigoCategoria, bool somenteLeitura = true);
        /// <summary>
        /// numeroPagina defaults to 1 and tamanhoPagina to 200.
        /// </summary>
        PageMessage<Pessoa> ListarPessoasPorClassificacao(int oidClassificacao, int numeroPagina = 1, int tamanhoPagina = 200);        
    }
}
