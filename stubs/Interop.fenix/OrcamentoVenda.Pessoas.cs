// Stand-in for the people of the Fenix COM library's sales quotation that the program reaches beside its seller and customer: the indicator, the professionals, the other sellers and a customer not registered.
using System.Collections.Generic;
using System.Linq;

namespace fenix
{
    public partial class OrcamentoVenda
    {
        public IndicadorOrcamentoVenda oIndicador => Parte<IndicadorOrcamentoVenda>();

        /// <summary>The quotation's professionals, as the list the program changes (the same list oProfissional reads).</summary>
        public ProfissionaisOrcamentoVenda oProfissionalLista => oProfissional;

        /// <summary>The sellers who sell on the quotation beside its own.</summary>
        public OutrosVendedoresOrcamentoVenda oOutroVendedorLista => Parte<OutrosVendedoresOrcamentoVenda>();

        /// <summary>The customer not registered that the quotation is made for; none until one is given.</summary>
        public ClienteNaoCadastradoOrcamentoVenda oClienteNaoCadastrado => Parte<ClienteNaoCadastradoOrcamentoVenda>();

        /// <summary>
        /// Makes the quotation one for a customer not registered, of those data (true): a registered customer it had is
        /// let go. Without the CPF/CNPJ or the name it is refused for the user.
        /// </summary>
        public bool DefinirClienteNaoCadastrado(string cpfCnpj, string nome, string inscricaoEstadual, bool? contribuinte, string inscricaoSuframa, string apelido, string contato)
        {
            if (string.IsNullOrWhiteSpace(cpfCnpj) || string.IsNullOrWhiteSpace(nome))
            {
                LogUsuario = "Informe o CPF/CNPJ e o nome do cliente não cadastrado.";
                return false;
            }
            _cliente = null;
            var cliente = oClienteNaoCadastrado;
            cliente.CpfCnpj = cpfCnpj;
            cliente.Nome = nome;
            cliente.InscricaoEstadual = inscricaoEstadual;
            cliente.Contribuinte = contribuinte;
            cliente.InscricaoSuframa = inscricaoSuframa;
            cliente.Apelido = apelido;
            cliente.Contato = contato;
            return true;
        }

        /// <summary>Lets go of the quotation's customer, registered or not (true); the addresses chosen stay chosen.</summary>
        public bool RemoverCliente()
        {
            _cliente = null;
            _partes.Remove(typeof(ClienteNaoCadastradoOrcamentoVenda));
            return true;
        }

        /// <summary>Whether the quotation is made for a customer not registered.</summary>
        internal bool ClienteNaoCadastrado => _partes.ContainsKey(typeof(ClienteNaoCadastradoOrcamentoVenda)) && oClienteNaoCadastrado.CpfCnpj != null;
    }

    /// <summary>The sellers on the quotation beside its own, each read from VENDEDOCAD.</summary>
    public class OutrosVendedoresOrcamentoVenda : ClasseNegocio
    {
        private readonly OrcamentoVenda _orcamento;

        public OutrosVendedoresOrcamentoVenda(OrcamentoVenda orcamento) => _orcamento = orcamento;

        /// <summary>Code and name of each, in the order they came.</summary>
        internal List<(string Codigo, string Nome)> Lista { get; } = new List<(string, string)>();

        /// <summary>
        /// Adds the seller of that code (true); an unknown one, the quotation's own seller or one added already is
        /// refused for the user.
        /// </summary>
        public bool Adicionar(string codigo, string senha)
        {
            var nome = BancoFenix.Valor(StringConexao, "select nome from vendedocad where codvend = @p0", codigo) as string;
            if (nome == null)
                LogUsuario = $"Vendedor {codigo} não cadastrado.";
            else if (codigo == _orcamento.oVendedor.Codigo || Lista.Any(v => v.Codigo == codigo))
                LogUsuario = $"O vendedor {nome} já está no orçamento.";
            else
            {
                Lista.Add((codigo, nome));
                return true;
            }
            return false;
        }

        /// <summary>Takes the seller of that code off the quotation (true when it was on it).</summary>
        public bool Remover(string codigo, string senha) => Lista.RemoveAll(v => v.Codigo == codigo) > 0;
    }

    /// <summary>The customer not registered of a quotation: the data it was given and its addresses' oid.</summary>
    public class ClienteNaoCadastradoOrcamentoVenda : ClasseNegocio
    {
        public ClienteNaoCadastradoOrcamentoVenda(OrcamentoVenda orcamento)
        {
        }

        internal string CpfCnpj, Nome, InscricaoEstadual, InscricaoSuframa, Apelido, Contato;
        internal bool? Contribuinte;

        /// <summary>The oid its addresses name (ENDERECO.RITEM), taken when its first is stored (capEndereco); 0 before.</summary>
        internal int Oid;

        /// <summary>
        /// The customer of that CPF/CNPJ as the program's ClienteContract reads it: the registered one (CLIENTE_R) if there
        /// is one, else the one not registered the quotation has, else one of only that CPF/CNPJ. A CPF/CNPJ not of 11 or
        /// 14 digits is refused (a message for the user).
        /// </summary>
        public string ValidarObter(string cpfCnpj)
        {
            var digitos = new string((cpfCnpj ?? "").Where(char.IsDigit).ToArray());
            if (digitos.Length != 11 && digitos.Length != 14)
                throw Recusar(4001, $"CPF/CNPJ {cpfCnpj} inválido.");
            var cadastrado = LerObjeto(Cliente.Colunas + " where c.identificador = @p0 order by c.oid", digitos);
            if (cadastrado != "") return cadastrado;
            return OrcamentoVenda.Json(digitos == new string((CpfCnpj ?? "").Where(char.IsDigit).ToArray())
                ? new { CpfCnpj, Nome, InscricaoEstadual, InscricaoSuframa, Apelido, Contato, Contribuinte }
                : new { CpfCnpj = cpfCnpj, Nome = (string)null, InscricaoEstadual = (string)null, InscricaoSuframa = (string)null, Apelido = (string)null,
                    Contato = (string)null, Contribuinte = (bool?)null });
        }
    }
}
