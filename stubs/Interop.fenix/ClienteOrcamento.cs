// Stand-in for fenix.ClienteOrcamento, the Fenix COM library's customer registration that a quotation saves its customer through: the customer's data, classifications and addresses, stored in the program's tables.
using System;
using System.Collections.Generic;
using System.Linq;

namespace fenix
{
    public partial class ClienteOrcamento : ClasseNegocio
    {
        private ClassificacoesClienteOrcamento _classificacoes;
        private EnderecosClienteOrcamento _enderecos;

        /// <summary>The customer's oid: the one DefinirValor chose, or the one GravarAvulso gave a new customer; 0 before.</summary>
        public int nOid { get; private set; }

        public string cIdentificador { get; set; }
        public string cNome { get; set; }
        public string cRazaoSocial { get; set; }
        public string cTipoPessoa { get; set; }
        public string cEmail { get; set; }
        public string cEmailNfe { get; set; }
        public string cTelefone { get; set; }
        public string cCelular { get; set; }
        public bool lClienteMais { get; set; }
        public DateTime? dDataNascimento { get; set; }
        public bool? lContribuinte { get; set; }
        public string cInscrEstadual { get; set; }
        public string cInscrSuframa { get; set; }
        public string cVendedorRelacionado { get; set; }
        public string cApelido { get; set; }
        public string cNomeContato { get; set; }

        /// <summary>The segment's oid the customer is put in.</summary>
        public double nOidSegmento { get; private set; }

        /// <summary>Whether the customer comes from an integration, which lets an address without a known city through.</summary>
        public bool lImportacaoViaIntegracao { get; private set; }

        public ClassificacoesClienteOrcamento oClassificacao => _classificacoes ?? (_classificacoes = this.Ligar(new ClassificacoesClienteOrcamento()));
        public EnderecosClienteOrcamento oEndereco => _enderecos ?? (_enderecos = this.Ligar(new EnderecosClienteOrcamento()));

        /// <summary>
        /// Takes the stored customer of that code (CLIENTE_R) with its classifications and addresses, to be changed and saved
        /// again; an unknown one is refused in Log.
        /// </summary>
        public bool DefinirValor(int codigo)
        {
            var cliente = BancoFenix.Ler(StringConexao, "select oid, nome, razaosocial, identificador from cliente_r where oid = @p0", codigo).FirstOrDefault();
            if (cliente == null)
            {
                Log = $"Cliente {codigo} não cadastrado.";
                return false;
            }
            nOid = codigo;
            cNome = (string)cliente["nome"];
            cRazaoSocial = (string)cliente["razaosocial"];
            cIdentificador = (string)cliente["identificador"];
            oClassificacao.Abrir(codigo);
            oEndereco.Abrir(codigo);
            return true;
        }

        /// <summary>The stand-in asks for no contact data (e-mail, telephone, mobile) of its own: any is taken.</summary>
        public bool ValidarObrigatoriedadeDadosDeContato(string email, string telefone, string celular) => true;

        public bool DefinirSegmentoPorOID(double oidSegmento)
        {
            nOidSegmento = oidSegmento;
            return true;
        }

        public bool DefinirImportacaoViaIntegracao() => lImportacaoViaIntegracao = true;

        /// <summary>
        /// Stores the customer (true): a new one takes the next oid; its name and document (CLIENTE_R, PESSOA), its e-mail,
        /// telephone and mobile (COMUNICACAO), birth date and nickname (ADITIVO), its classifications and its addresses
        /// with theirs. A customer without a document is refused for the user.
        /// </summary>
        public bool GravarAvulso()
        {
            var documento = cIdentificador ?? "";
            if (documento.Length == 0 && cTipoPessoa == null)
            {
                LogUsuario = "Informe o CPF/CNPJ do cliente.";
                return false;
            }
            using (var banco = new GravacaoOrcamentoVenda.Banco(StringConexao))
            {
                if (nOid == 0)
                {
                    nOid = banco.NovoOid();
                    banco.Executar("insert into item (oid, nome) values (@p0, @p1)", nOid, cNome);
                    banco.Executar("insert into cliente_r (oid) values (@p0)", nOid);
                }
                banco.Executar("update cliente_r set nome = @p1, razaosocial = @p2, identificador = @p3 where oid = @p0", nOid, cNome, cRazaoSocial, documento);
                banco.Executar("delete from pessoa where oid = @p0", nOid);
                banco.Executar("insert into pessoa (oid, identificador, razaosocial) values (@p0, @p1, @p2)", nOid, documento, cRazaoSocial);
                banco.GravarComunicacoes(nOid, new Dictionary<string, string> { ["32979"] = cEmailNfe, ["1071"] = cTelefone, ["1075"] = cCelular });
                banco.Executar("delete from aditivo where ritem = @p0 and rdefinicao in (16353, 23735)", nOid);
                if (dDataNascimento.HasValue)
                    banco.Executar("insert into aditivo (oid, ritem, rdefinicao, dtvalor) values (@p0, @p1, 16353, @p2)", banco.NovoOid(), nOid, dDataNascimento.Value);
                if (!string.IsNullOrEmpty(cApelido))
                    banco.Executar("insert into aditivo (oid, ritem, rdefinicao, svalor) values (@p0, @p1, 23735, @p2)", banco.NovoOid(), nOid, cApelido);
                oClassificacao.Gravar(banco, nOid);
                oEndereco.Gravar(banco, nOid);
                banco.Confirmar();
            }
            return true;
        }

        public int ObterOID() => nOid;
    }

    /// <summary>The classifications (CLASSIFICACAO) of a customer or of one of its addresses, in the order they came.</summary>
    public partial class ClassificacoesClienteOrcamento : ClasseNegocio
    {
        internal List<ClassificacaoClienteOrcamento> Itens { get; } = new List<ClassificacaoClienteOrcamento>();

        internal void Abrir(int ritem)
        {
            Itens.Clear();
            foreach (var linha in BancoFenix.Ler(StringConexao, "select rcategoria from classificacao where ritem = @p0 order by oid", ritem))
                Itens.Add(new ClassificacaoClienteOrcamento { nrCategoria = Convert.ToInt32(linha["rcategoria"]) });
        }

        public int ObterQuantidade() => Itens.Count;

        /// <summary>The classification at that position, counted from 1.</summary>
        public ClassificacaoClienteOrcamento Obter(int indice) => Itens[indice - 1];

        public bool Remover(int indice)
        {
            Itens.RemoveAt(indice - 1);
            return true;
        }

        public bool VerificarClassificacao(int categoria) => Itens.Any(c => c.nrCategoria == categoria);

        public bool Adicionar(int categoria)
        {
            Itens.Add(new ClassificacaoClienteOrcamento { nrCategoria = categoria });
            return true;
        }

        internal void Gravar(GravacaoOrcamentoVenda.Banco banco, int ritem)
        {
            banco.Executar("delete from classificacao where ritem = @p0", ritem);
            foreach (var classificacao in Itens)
                banco.Executar("insert into classificacao (oid, ritem, rcategoria) values (@p0, @p1, @p2)", banco.NovoOid(), ritem, classificacao.nrCategoria);
        }
    }

    public class ClassificacaoClienteOrcamento : ClasseNegocio
    {
        public int nrCategoria { get; set; }

        /// <summary>The category, as the quotation's address capture names it.</summary>
        public int TipoClassificacao => nrCategoria;
    }

    /// <summary>
    /// The customer's addresses (ENDERECO): the one positioned on (PosicionarNoOID, or a new one by Adicionar) takes the
    /// values set and its classifications.
    /// </summary>
    public partial class EnderecosClienteOrcamento : ClasseNegocio
    {
        private readonly List<EnderecoClienteOrcamento> _enderecos = new List<EnderecoClienteOrcamento>();
        private EnderecoClienteOrcamento _atual;

        internal void Abrir(int ritem)
        {
            _enderecos.Clear();
            _atual = null;
            _enderecos.AddRange(Ler(this, "ritem = @p0", ritem));
        }

        /// <summary>The addresses (ENDERECO) of that condition, each with its classifications, read for that owner's session.</summary>
        internal static List<EnderecoClienteOrcamento> Ler(ClasseNegocio dono, string condicao, params object[] valores)
        {
            var enderecos = new List<EnderecoClienteOrcamento>();
            foreach (var linha in BancoFenix.Ler(dono.StringConexao, "select oid, rua, numero, complemento, bairro, cep, referencia, rcidade from endereco where " + condicao + " order by oid", valores))
            {
                var endereco = new EnderecoClienteOrcamento
                {
                    Oid = Convert.ToInt32(linha["oid"]), cRua = (string)linha["rua"], cNumero = (string)linha["numero"], cComplemento = (string)linha["complemento"],
                    cBairro = (string)linha["bairro"], cCep = (string)linha["cep"], cReferencia = (string)linha["referencia"], nOidCidade = (int?)linha["rcidade"]
                };
                endereco.Classificacoes = dono.Ligar(new ClassificacoesClienteOrcamento());
                endereco.Classificacoes.Abrir(endereco.Oid);
                enderecos.Add(endereco);
            }
            return enderecos;
        }

        /// <summary>A new address of the customer, positioned on.</summary>
        public bool Adicionar()
        {
            _atual = new EnderecoClienteOrcamento { Classificacoes = this.Ligar(new ClassificacoesClienteOrcamento()) };
            _enderecos.Add(_atual);
            return true;
        }

        /// <summary>Positions on the customer's address of that oid (true); an unknown one is refused in Log.</summary>
        public bool PosicionarNoOID(int oid)
        {
            _atual = _enderecos.FirstOrDefault(e => e.Oid == oid);
            if (_atual == null)
                Log = $"Endereço {oid} não encontrado no cliente.";
            return _atual != null;
        }

        public ClassificacoesClienteOrcamento oClassificacao => Atual.Classificacoes;

        public bool DefinirCidadePeloOid(int oidCidade)
        {
            Atual.nOidCidade = oidCidade;
            return true;
        }

        public string cRua { get => Atual.cRua; set => Atual.cRua = value; }
        public string cNumero { get => Atual.cNumero; set => Atual.cNumero = value; }
        public string cComplemento { get => Atual.cComplemento; set => Atual.cComplemento = value; }
        public string cBairro { get => Atual.cBairro; set => Atual.cBairro = value; }
        public string cCep { get => Atual.cCep; set => Atual.cCep = value; }
        public string cReferencia { get => Atual.cReferencia; set => Atual.cReferencia = value; }

        /// <summary>Takes the classification of that category off every address of the customer.</summary>
        public bool RemoverClassificacaoDeTodosEnderecos(int categoria)
        {
            foreach (var endereco in _enderecos)
                endereco.Classificacoes.Itens.RemoveAll(c => c.nrCategoria == categoria);
            return true;
        }

        private EnderecoClienteOrcamento Atual => _atual ?? throw Recusar(6001, "Nenhum endereço do cliente foi posicionado.");

        internal void Gravar(GravacaoOrcamentoVenda.Banco banco, int ritem)
        {
            foreach (var endereco in _enderecos)
                endereco.Gravar(banco, ritem);
        }
    }

    internal static class LigacaoClienteOrcamento
    {
        /// <summary>A part of the customer, reading the same database in the same session.</summary>
        public static T Ligar<T>(this ClasseNegocio dono, T parte) where T : ClasseNegocio
        {
            parte.DefinirStringConexao(dono.StringConexao);
            parte.Inicializar(dono.IdSessao);
            return parte;
        }
    }

    internal class EnderecoClienteOrcamento
    {
        public int Oid;
        public string cRua, cNumero, cComplemento, cBairro, cCep, cReferencia;
        public int? nOidCidade;
        public ClassificacoesClienteOrcamento Classificacoes;

        /// <summary>Stores the address under that owner (a new one takes the next oid), with its classifications.</summary>
        public void Gravar(GravacaoOrcamentoVenda.Banco banco, int ritem)
        {
            if (Oid == 0)
            {
                Oid = banco.NovoOid();
                banco.Executar("insert into endereco (oid, ritem) values (@p0, @p1)", Oid, ritem);
            }
            banco.Executar("update endereco set rua = @p1, numero = @p2, complemento = @p3, bairro = @p4, cep = @p5, referencia = @p6, rcidade = @p7 where oid = @p0",
                Oid, cRua, cNumero, cComplemento, cBairro, cCep, cReferencia, nOidCidade);
            Classificacoes.Gravar(banco, Oid);
        }
    }
}
