/*
 * Groups the client, product, competitor and reason data entered for a lost quote, plus a list of
 * PerdaCotacaoContract records.
 */
namespace GalraRo.Venda.Contratos.Orcamento.PerdaCotacao
{
    using System.Collections.Generic;

    using Core;
    using Core.Reflection;

    public class RegistrarPerdaCotacaoContract : ContractBase
    {
        /// <summary>
        /// The Map attributes tie the client name and CPF/CNPJ to Cliente.Nome and Cliente.CpfCnpj.
        /// The other fields here carry no mapping.
        /// </summary>
        [Map("Cliente.Nome")]
        public string NomeCliente { get; set; }

        [Map("Cliente.CpfCnpj")]
        public string CPFCNPJ { get; set; }
        public string CodigoProduto { get; set; }
        public string DescricaoProduto { get; set; }
        public double Quantidade { get; set; }
        public double PrecoVenda { get; set; }
        public int CodigoConcorrente { get; set; }
        public double PrecoConcorrente { get; set; }
        public string CodigoMotivo { get; set; }
        public string Observacao { get; set; }
        public IList<PerdaCotacaoContract> PerdaCotacao { get; set; }

    }
}
