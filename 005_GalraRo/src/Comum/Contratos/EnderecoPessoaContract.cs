/*
 * Plain data type whose address parts are text, with nested CidadeContract and EstadoContract
 * objects and a list of entries that each carry only a CodigoCategoria.
 */
using System.Collections.Generic;
using GalraRo.Core;

namespace GalraRo.Comum.Contratos
{
    /// <summary>
    /// An address of a person (supplier, branch) with its classifications.
    /// </summary>
    public class EnderecoPessoaContract : ContractBase
    {
        public int Codigo { get; set; }
        /// <summary>
        /// Nullable, unlike Codigo, so an address may have no value here.
        /// </summary>
        public int? CodigoIntegracao { get; set; }
        public string Rua { get; set; }
        public string Numero { get; set; }
        public string Complemento { get; set; }
        public string Bairro { get; set; }
        public string Cep { get; set; }
        public string Referencia { get; set; }
        public CidadeContract Cidade { get; set; }
        public EstadoContract Estado { get; set; }
        /// <summary>
        /// Declared as an interface, so any IList implementation, or null, may be assigned.
        /// </summary>
        public IList<ClassificacaoEnderecoPessoaContract> Classificacoes { get; set; }
    }
}
