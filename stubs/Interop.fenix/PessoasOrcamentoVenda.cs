// Stand-in for the Fenix COM library's people of a sales quotation (OrcamentoVenda.oVendedor, .oFilial, .oAreaVenda, .oClienteAutorizado, .oIndicador, .oProfissional/.oProfissionalLista).
using System;
using System.Collections.Generic;
using System.Linq;

namespace fenix
{
    /// <summary>The quotation's seller, read from VENDEDOCAD; the quotation takes the seller's branch.</summary>
    public partial class VendedorOrcamento : ClasseNegocio
    {
        private readonly OrcamentoVenda _orcamento;

        public VendedorOrcamento(OrcamentoVenda orcamento) => _orcamento = orcamento;

        public string Codigo { get; private set; }
        public string Nome { get; private set; }
        internal int OidAreaVenda { get; private set; }

        /// <summary>Takes the seller of that code (true); an unknown one is refused in Log.</summary>
        public bool DefinirValor(string codigo)
        {
            var vendedor = BancoFenix.Ler(StringConexao, "select codvend, nome, filial, areavend from vendedocad where codvend = @p0", codigo)
                .FirstOrDefault();
            if (vendedor == null)
            {
                Log = $"Vendedor {codigo} não cadastrado.";
                return false;
            }
            Codigo = (string)vendedor["codvend"];
            Nome = (string)vendedor["nome"];
            OidAreaVenda = Convert.ToInt32(vendedor["areavend"] ?? 0);
            if (vendedor["filial"] is string filial)
                _orcamento.oFilial.DefinirPorCodigo(filial);
            return true;
        }

        /// <summary>The quotation's sellers as the program's Vendedor reads them; empty while it has none.</summary>
        public new string BuscarLista() => Codigo == null ? ""
            : OrcamentoVenda.Json(new[] { new { Codigo, Nome } }.Concat(_orcamento.oOutroVendedorLista.Lista.Select(v => new { v.Codigo, v.Nome })));
    }

    /// <summary>The quotation's branch, read from FILIALCAD.</summary>
    public partial class FilialOrcamentoVenda : ClasseNegocio
    {
        public FilialOrcamentoVenda(OrcamentoVenda orcamento)
        {
        }

        public int Oid { get; private set; }
        public string Codigo { get; private set; }
        public string Nome { get; private set; }
        public string Cnpj { get; private set; }

        public int ObterOID() => Oid;

        /// <summary>Takes the branch of that oid (true); an unknown one is refused in Log.</summary>
        public bool DefinirValor(int oid) => Definir("oid", oid);

        internal bool DefinirPorCodigo(string codigo) => Definir("filial", codigo);

        private bool Definir(string coluna, object valor)
        {
            var filial = BancoFenix.Ler(StringConexao, $"select oid, filial, nome, cgc from filialcad where {coluna} = @p0", valor).FirstOrDefault();
            if (filial == null)
            {
                Log = $"Filial {valor} não cadastrada.";
                return false;
            }
            Oid = Convert.ToInt32(filial["oid"]);
            Codigo = (string)filial["filial"];
            Nome = (string)filial["nome"];
            Cnpj = (string)filial["cgc"];
            return true;
        }
    }

    /// <summary>The quotation's kind of operation (TPO_R), which the order keeps by its hierarchy number.</summary>
    public partial class TipoOperacaoOrcamentoVenda : ClasseNegocio
    {
        public TipoOperacaoOrcamentoVenda(OrcamentoVenda orcamento)
        {
        }

        public int Oid { get; private set; }
        public string Codigo { get; private set; }
        public string Nome { get; private set; }
        public string HierarquiaMascara { get; private set; }
        public string HierarquiaNumero { get; private set; }

        public int ObterOID() => Oid;

        public string ObterCodigo() => Codigo;

        public string ObterNome() => Nome;

        public string ObterHierarquiaMascara() => HierarquiaMascara;

        public string ObterHierarquiaNumero() => HierarquiaNumero;

        /// <summary>Takes the operation of that oid (true); an unknown one is refused in Log.</summary>
        public bool DefinirValor(double oid) => Definir("oid", Convert.ToInt32(oid));

        internal bool DefinirPorHierarquia(string hierarquiaNumero) => Definir("hierarquianumero", hierarquiaNumero);

        private bool Definir(string coluna, object valor)
        {
            var tpo = BancoFenix.Ler(StringConexao, $"select oid, codigo, nome, hierarquiamascara, hierarquianumero from tpo_r where {coluna} = @p0", valor).FirstOrDefault();
            if (tpo == null)
            {
                Log = $"Tipo de operação {valor} não cadastrado.";
                return false;
            }
            Oid = Convert.ToInt32(tpo["oid"]);
            Codigo = tpo["codigo"]?.ToString();
            Nome = (string)tpo["nome"];
            HierarquiaMascara = (string)tpo["hierarquiamascara"];
            HierarquiaNumero = (string)tpo["hierarquianumero"];
            return true;
        }
    }

    /// <summary>The quotation's sale area: its seller's (VENDEDOCAD.AREAVEND).</summary>
    public partial class AreaVendaOrcamentoVenda : ClasseNegocio
    {
        private readonly OrcamentoVenda _orcamento;

        public AreaVendaOrcamentoVenda(OrcamentoVenda orcamento) => _orcamento = orcamento;

        public int ObterOID() => _orcamento.oVendedor.OidAreaVenda;
    }

    /// <summary>The person the customer authorised to buy on the quotation; none until one is defined.</summary>
    public partial class ClienteAutorizadoOrcamentoVenda : ClasseNegocio
    {
        private readonly OrcamentoVenda _orcamento;

        public ClienteAutorizadoOrcamentoVenda(OrcamentoVenda orcamento) => _orcamento = orcamento;

        public string Nome { get; private set; }
        public string Observacao { get; private set; }

        public string ObterNome() => Nome;

        public string ObterObservacao() => Observacao;

        /// <summary>Lets go of the authorised person (true).</summary>
        public bool LimparPropriedades()
        {
            Nome = Observacao = null;
            return true;
        }

        /// <summary>
        /// The people the quotation's customer authorised to buy for it (ITEMAUTORIZADO: the customer RITEM, the person
        /// RPESSOA of CLIENTE_R, not cancelled), those whose name holds the one given, as the program's Autorizado reads them.
        /// </summary>
        public string ObterLista(string nome) => Listar(
            "select p.oid, p.nome, p.identificador as \"CpfCnpj\" from itemautorizado a join cliente_r p on p.oid = a.rpessoa " +
            "where a.ritem = @p0 and coalesce(a.rcanceladopor, 0) <= 7", "q.nome ilike '%' || coalesce(@p1, '') || '%'", "q.nome", _orcamento.oCliente.nOid, nome);
    }

    /// <summary>
    /// The indicator of the quotation: a person registered as an indicator (Representante: CLIENTE_R classified 2123),
    /// who is paid a commission on the sale; none until one is defined.
    /// </summary>
    public partial class IndicadorOrcamentoVenda : ClasseNegocio
    {
        private readonly OrcamentoVenda _orcamento;

        public IndicadorOrcamentoVenda(OrcamentoVenda orcamento) => _orcamento = orcamento;

        /// <summary>
        /// One page of the indicators, by name, as the program's Indicador reads them; empty when none: those whose name holds
        /// nome (in any case) and whose CPF/CNPJ has cpfCnpj's digits, each when given, and but for todos, only those related to
        /// the quotation's seller (ADITIVO 20202, as Representante keeps it).
        /// </summary>
        public string ObterLista(bool todos, string nome, string cpfCnpj = null)
        {
            var condicoes = new Condicoes()
                .E(!string.IsNullOrEmpty(nome), "q.nome ilike '%' || {0} || '%'", nome)
                .E(!string.IsNullOrEmpty(cpfCnpj), "q.identificador = {0}", new string((cpfCnpj ?? "").Where(char.IsDigit).ToArray()))
                .E(!todos, "exists (select 1 from aditivo a where a.ritem = q.oid and a.rdefinicao = 20202 and a.svalor = {0})", _orcamento.oVendedor.Codigo);
            return Listar(ProfissionalLista.Indicadores, condicoes.Texto, "q.nome, q.oid", condicoes.Valores);
        }

        public int Codigo { get; private set; }
        public string Nome { get; private set; }
        public string Identificador { get; private set; }

        /// <summary>Takes the indicator of that code (true); a code of no indicator is refused in Log.</summary>
        public bool DefinirValor(int codigo)
        {
            var indicador = BancoFenix.Ler(StringConexao, ProfissionalLista.Indicadores + " and c.oid = @p0", codigo).FirstOrDefault();
            if (indicador == null)
            {
                Log = $"Indicador {codigo} não cadastrado.";
                return false;
            }
            Codigo = codigo;
            Nome = (string)indicador["nome"];
            Identificador = (string)indicador["identificador"];
            return true;
        }

        /// <summary>Whether the commission is paid at the cash desk, and whose address the invoice takes ("1" the indicator's, "2" the customer's).</summary>
        public bool? PagarComissaoNoCaixa { get; private set; }
        public string TipoEnderecoFaturamento { get; private set; }

        public object DefinirPagarComissaoNoCaixa(bool? pagar) => PagarComissaoNoCaixa = pagar;

        public object DefinirTipoEnderecoFaturamento(string tipo) => TipoEnderecoFaturamento = tipo;

        /// <summary>Takes the indicator off the quotation (true).</summary>
        public bool Remover()
        {
            Codigo = 0;
            Nome = Identificador = TipoEnderecoFaturamento = null;
            PagarComissaoNoCaixa = null;
            return true;
        }

        /// <summary>The indicator as the program's IndicadorOrcamento reads it; empty while there is none.</summary>
        public string Ler() => Codigo == 0 ? "" : OrcamentoVenda.Json(new
        {
            Codigo, Nome, Identificador, LiberarPagamentoComissaoCaixa = PagarComissaoNoCaixa,
            EnderecoFaturamentoIndicador = TipoEnderecoFaturamento == null ? (bool?)null : TipoEnderecoFaturamento == "1"
        });
    }

    /// <summary>
    /// The professionals (architects, fitters ...) named on the quotation, each as one who helped from inside the store or
    /// from outside; none until some are added. The quotation reaches them both as oProfissional (the list it reads) and
    /// as oProfissionalLista (the list it changes).
    /// </summary>
    public partial class ProfissionaisOrcamentoVenda : ClasseNegocio
    {
        private readonly OrcamentoVenda _orcamento;
        private readonly List<ProfissionalOrcamentoVenda> _profissionais = new List<ProfissionalOrcamentoVenda>();

        public ProfissionaisOrcamentoVenda(OrcamentoVenda orcamento) => _orcamento = orcamento;

        public bool AdicionarInterno(int codigo) => Adicionar(codigo, false);

        public bool AdicionarExterno(int codigo) => Adicionar(codigo, true);

        /// <summary>
        /// Names the professional of that code (one of ProfissionalLista's) on the quotation (true); an unknown one is
        /// refused in Log, and one named already in the same way is refused for the user.
        /// </summary>
        private bool Adicionar(int codigo, bool externo)
        {
            var nome = BancoFenix.Ler(StringConexao, ProfissionalLista.Indicadores + " and c.oid = @p0", codigo).FirstOrDefault()?["nome"] as string;
            if (nome == null)
                Log = $"Profissional {codigo} não cadastrado.";
            else if (_profissionais.Any(p => p.Codigo == codigo && p.lExterno == externo))
                LogUsuario = $"O profissional {nome} já foi informado no orçamento.";
            else
            {
                _profissionais.Add(_orcamento.Ligar(new ProfissionalOrcamentoVenda(codigo, nome) { lExterno = externo }));
                return true;
            }
            return false;
        }

        /// <summary>
        /// Takes the professional of that code off the quotation (true): the one named first, when the code is named both as
        /// internal and as external; a code not on the quotation is refused in Log.
        /// </summary>
        public bool Remover(int codigo)
        {
            var profissional = _profissionais.FirstOrDefault(p => p.Codigo == codigo);
            if (profissional == null)
            {
                Log = $"Profissional {codigo} não está no orçamento.";
                return false;
            }
            return _profissionais.Remove(profissional);
        }

        /// <summary>The professional of that identifier on the quotation; null when there is none.</summary>
        public ProfissionalOrcamentoVenda ObterPorID(int identificador) => _profissionais.FirstOrDefault(p => p.Identificador == identificador);

        /// <summary>The quotation's professionals as the program's Profissional reads them; empty while it has none.</summary>
        public new string BuscarLista() => _profissionais.Count == 0 ? ""
            : OrcamentoVenda.Json(_profissionais.Select(p => new { oid = p.Codigo, profissional = p.Nome, Externo = p.lExterno, p.Identificador }));
    }

    /// <summary>A professional named on the quotation.</summary>
    public partial class ProfissionalOrcamentoVenda : ClasseNegocio
    {
        internal ProfissionalOrcamentoVenda(int codigo, string nome)
        {
            Codigo = codigo;
            Nome = nome;
        }

        internal int Codigo { get; }
        internal string Nome { get; }

        /// <summary>Whether the professional helped from outside the store.</summary>
        public bool lExterno { get; set; }

        /// <summary>The professional's code followed by 1 when external, 0 when not: one code can be named both ways.</summary>
        public int Identificador => Codigo * 10 + (lExterno ? 1 : 0);
    }
}
