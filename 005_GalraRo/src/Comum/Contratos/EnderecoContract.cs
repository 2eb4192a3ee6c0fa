using System.Collections.Generic;
using GalraRo.Core;
using GalraRo.Core.Reflection;

namespace GalraRo.Comum.Contratos
{
    /// <summary>
    /// An address of a client or branch; city and state codes and names come from Cidade.
    /// </summary>
    public class EnderecoContract : ContractBase
    {
        public int Codigo { get; set; }
        public string Logradouro { get; set; }
        public string Numero { get; set; }
        public string Complemento { get; set; }
        public string Bairro { get; set; }
        public string Cep { get; set; }
        public string Referencia { get; set; }
        public CidadeContract Cidade { get; set; }
        public EstadoContract Estado { get; set; }
        [Map("Cidade.Codigo")]
        public int CodigoCidade { get; set; }
        [Map("Cidade.Nome")]
        public string NomeCidade { get; set; }
        [Map("Cidade.Estado.Codigo")]
        public int CodigoEstado { get; set; }
        [Map("Cidade.Estado.Sigla")]
        public string SiglaUf { get; set; }
        public IList<TipoClassificacaoEndereco> Classificacoes { get; set; }

        /// <summary>
        /// Whether the address holds the delivery, billing or invoicing role, and whether the
        /// screen picked it for that role.
        /// </summary>
        public bool Entrega { get; set; }
        public bool EntregaSelecionado { get; set; }
        public bool Cobranca { get; set; }
        public bool CobrancaSelecionado { get; set; }
        public bool Faturamento { get; set; }
        public bool FaturamentoSelecionado { get; set; }
    }
}
