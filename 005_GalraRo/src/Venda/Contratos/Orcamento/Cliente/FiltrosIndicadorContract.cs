/*
 * Search criteria added to the standard search contract; the class only carries values and holds
 * no logic of its own.
 */
using GalraRo.Comum.Contratos;
using GalraRo.Core;

namespace GalraRo.Venda.Contratos.Orcamento.Cliente
{
    public class FiltrosIndicadorContract : PesquisaPadraoContract
    {
        public string IdentificadorOrcamento { get; set; }
        public bool Todos { get; set; }
        public string Nome { get; set; }
        public string CpfCnpj { get; set; }
    }
}
