// Stand-in for the Fenix COM library's address capture of a sales quotation (OrcamentoVenda.capEndereco and the cursor the quotation moves over it), through which a customer not registered takes its addresses with their classifications, stored in the program's tables (ENDERECO, CLASSIFICACAO).
using System.Linq;
using Newtonsoft.Json.Linq;

namespace fenix
{
    public partial class OrcamentoVenda
    {
        /// <summary>The capture of the addresses of the quotation's customer not registered.</summary>
        public CapturaEnderecoOrcamentoVenda capEndereco => Parte<CapturaEnderecoOrcamentoVenda>();

        /// <summary>The capture on the addresses of the quotation's customer (its main filter), to be filtered on one of them.</summary>
        public CapturaEnderecoOrcamentoVenda FiltrarPrincipal() => capEndereco;

        /// <summary>The capture on the address it was filtered on, read: its oEndereco takes the values (Set).</summary>
        public CapturaEnderecoOrcamentoVenda Ler() => capEndereco;

        /// <summary>The capture on its address's first classification.</summary>
        public CapturaEnderecoOrcamentoVenda Primeiro() => Ir(1);

        /// <summary>The capture on its address's classification at that position, counted from 1.</summary>
        public CapturaEnderecoOrcamentoVenda Ir(int posicao)
        {
            capEndereco.Posicao = posicao;
            return capEndereco;
        }

        /// <summary>The capture's changes are on its address already: the quotation, whose capture stores them (SalvaEndereco).</summary>
        public OrcamentoVenda Salvar() => this;

        /// <summary>Each address is stored in a transaction of its own (SalvaEndereco): nothing to open or close.</summary>
        public OrcamentoVenda IniciarTransacao() => this;

        public bool FecharTransacao() => true;

        /// <summary>The stand-in stores at once: nothing to wait for.</summary>
        public OrcamentoVenda Aguardar() => this;

        public bool Esperar() => true;
    }

    /// <summary>
    /// The address capture: the address it is on (oEndereco) and the position on that address's classifications; stored,
    /// the address is one of the quotation's customer not registered (ENDERECO.RITEM its oid).
    /// </summary>
    public class CapturaEnderecoOrcamentoVenda : ClasseNegocio
    {
        private readonly OrcamentoVenda _orcamento;

        public CapturaEnderecoOrcamentoVenda(OrcamentoVenda orcamento) => _orcamento = orcamento;

        public EnderecoCapturaOrcamentoVenda oEndereco { get; } = new EnderecoCapturaOrcamentoVenda();

        internal int Posicao { get; set; }

        /// <summary>
        /// Puts the capture on the address of the contract's code among those of the customer not registered, with its
        /// classifications; without a code (or with one of another), on a new address of the contract's values (true).
        /// </summary>
        public bool FiltrarPorChaveDeNegocios(object endereco)
        {
            var codigo = (int?)JObject.FromObject(endereco)["Codigo"] ?? 0;
            Posicao = 0;
            oEndereco.Endereco = EnderecosClienteOrcamento.Ler(this, "oid = @p0 and ritem = @p1", codigo, _orcamento.oClienteNaoCadastrado.Oid).FirstOrDefault();
            if (oEndereco.Endereco != null)
                return true;
            oEndereco.Endereco = new EnderecoClienteOrcamento { Classificacoes = this.Ligar(new ClassificacoesClienteOrcamento()) };
            return oEndereco.Set(endereco);
        }

        /// <summary>How many classifications the address has.</summary>
        public int Ocorrencias() => oEndereco.oClassificacao.ObterQuantidade();

        /// <summary>Takes the classification at the capture's position off the address (true; false when there is none there).</summary>
        public bool Deletar()
        {
            if (Posicao < 1 || Posicao > Ocorrencias())
                return false;
            return oEndereco.oClassificacao.Remover(Posicao);
        }

        /// <summary>
        /// Stores the address (true): a new one takes the next oid, under the customer not registered (whose oid its first
        /// address takes), with its values and its classifications.
        /// </summary>
        public bool SalvaEndereco()
        {
            var cliente = _orcamento.oClienteNaoCadastrado;
            using (var banco = new GravacaoOrcamentoVenda.Banco(StringConexao))
            {
                if (cliente.Oid == 0)
                    cliente.Oid = banco.NovoOid();
                oEndereco.Endereco.Gravar(banco, cliente.Oid);
                banco.Confirmar();
            }
            return true;
        }
    }

    /// <summary>The address the capture is on: its values and classifications.</summary>
    public class EnderecoCapturaOrcamentoVenda : ClasseNegocio
    {
        internal EnderecoClienteOrcamento Endereco;

        public ClassificacoesClienteOrcamento oClassificacao => Endereco.Classificacoes;

        /// <summary>Takes the values of the program's address (EnderecoContract): street, number, district, postal code, city ... (true).</summary>
        public bool Set(object endereco)
        {
            var contrato = JObject.FromObject(endereco);
            Endereco.cRua = (string)contrato["Logradouro"];
            Endereco.cNumero = (string)contrato["Numero"];
            Endereco.cComplemento = (string)contrato["Complemento"];
            Endereco.cBairro = (string)contrato["Bairro"];
            Endereco.cCep = (string)contrato["Cep"];
            Endereco.cReferencia = (string)contrato["Referencia"];
            var cidade = (int?)contrato["CodigoCidade"] ?? 0;
            Endereco.nOidCidade = cidade != 0 ? cidade : (int?)contrato["Cidade"]?["Codigo"];
            return true;
        }

        /// <summary>Whether the address has the classification of that category.</summary>
        public bool ObtemIndiceClassificacao(int categoria) => oClassificacao.VerificarClassificacao(categoria);

        public bool AdicionaClassificacao(int categoria) => oClassificacao.Adicionar(categoria);
    }

    public partial class ClassificacoesClienteOrcamento
    {
        /// <summary>The classification at that position, counted from 1, as the quotation's address capture asks for it.</summary>
        public ClassificacaoClienteOrcamento Item(int indice) => Obter(indice);
    }
}
