// Stand-in for the Fenix COM library's address capture of a sales quotation (OrcamentoVenda.capEndereco and the cursor the quotation moves over it), through which a customer not registered takes its addresses with their classifications, stored in the program's tables (ENDERECO, CLASSIFICACAO).
using System;
using System.Collections.Generic;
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
            var linha = BancoFenix.Ler(StringConexao, "select oid, rua, numero, complemento, bairro, cep, referencia, rcidade from endereco where oid = @p0 and ritem = @p1",
                codigo, _orcamento.oClienteNaoCadastrado.Oid).FirstOrDefault();
            oEndereco.oClassificacao.Itens.Clear();
            Posicao = 0;
            if (linha == null)
            {
                oEndereco.Oid = 0;
                return oEndereco.Set(endereco);
            }
            oEndereco.Oid = codigo;
            oEndereco.Rua = (string)linha["rua"];
            oEndereco.Numero = (string)linha["numero"];
            oEndereco.Complemento = (string)linha["complemento"];
            oEndereco.Bairro = (string)linha["bairro"];
            oEndereco.Cep = (string)linha["cep"];
            oEndereco.Referencia = (string)linha["referencia"];
            oEndereco.Cidade = (int?)linha["rcidade"];
            foreach (var classificacao in BancoFenix.Ler(StringConexao, "select rcategoria from classificacao where ritem = @p0 order by oid", codigo))
                oEndereco.AdicionaClassificacao(Convert.ToInt32(classificacao["rcategoria"]));
            return true;
        }

        /// <summary>How many classifications the address has.</summary>
        public int Ocorrencias() => oEndereco.oClassificacao.Itens.Count;

        /// <summary>Takes the classification at the capture's position off the address (true; false when there is none there).</summary>
        public bool Deletar()
        {
            if (Posicao < 1 || Posicao > Ocorrencias())
                return false;
            oEndereco.oClassificacao.Itens.RemoveAt(Posicao - 1);
            return true;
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
                if (oEndereco.Oid == 0)
                {
                    oEndereco.Oid = banco.NovoOid();
                    banco.Executar("insert into endereco (oid, ritem) values (@p0, @p1)", oEndereco.Oid, cliente.Oid);
                }
                banco.Executar("update endereco set rua = @p1, numero = @p2, complemento = @p3, bairro = @p4, cep = @p5, referencia = @p6, rcidade = @p7 where oid = @p0",
                    oEndereco.Oid, oEndereco.Rua, oEndereco.Numero, oEndereco.Complemento, oEndereco.Bairro, oEndereco.Cep, oEndereco.Referencia, oEndereco.Cidade);
                banco.Executar("delete from classificacao where ritem = @p0", oEndereco.Oid);
                foreach (var classificacao in oEndereco.oClassificacao.Itens)
                    banco.Executar("insert into classificacao (oid, ritem, rcategoria) values (@p0, @p1, @p2)", banco.NovoOid(), oEndereco.Oid, classificacao.TipoClassificacao);
                banco.Confirmar();
            }
            return true;
        }
    }

    /// <summary>The address the capture is on: its values and classifications.</summary>
    public class EnderecoCapturaOrcamentoVenda : ClasseNegocio
    {
        internal int Oid;
        internal string Rua, Numero, Complemento, Bairro, Cep, Referencia;
        internal int? Cidade;

        public ClassificacoesEnderecoCapturaOrcamentoVenda oClassificacao { get; } = new ClassificacoesEnderecoCapturaOrcamentoVenda();

        /// <summary>Takes the values of the program's address (EnderecoContract): street, number, district, postal code, city ... (true).</summary>
        public bool Set(object endereco)
        {
            var contrato = JObject.FromObject(endereco);
            Rua = (string)contrato["Logradouro"];
            Numero = (string)contrato["Numero"];
            Complemento = (string)contrato["Complemento"];
            Bairro = (string)contrato["Bairro"];
            Cep = (string)contrato["Cep"];
            Referencia = (string)contrato["Referencia"];
            var cidade = (int?)contrato["CodigoCidade"] ?? 0;
            Cidade = cidade != 0 ? cidade : (int?)contrato["Cidade"]?["Codigo"];
            return true;
        }

        /// <summary>Whether the address has the classification of that category.</summary>
        public bool ObtemIndiceClassificacao(int categoria) => oClassificacao.Itens.Any(c => c.TipoClassificacao == categoria);

        public bool AdicionaClassificacao(int categoria)
        {
            oClassificacao.Itens.Add(new ClassificacaoEnderecoCapturaOrcamentoVenda { TipoClassificacao = categoria });
            return true;
        }
    }

    /// <summary>The classifications of the capture's address, in the order they came.</summary>
    public class ClassificacoesEnderecoCapturaOrcamentoVenda : ClasseNegocio
    {
        internal List<ClassificacaoEnderecoCapturaOrcamentoVenda> Itens { get; } = new List<ClassificacaoEnderecoCapturaOrcamentoVenda>();

        /// <summary>The classification at that position, counted from 1.</summary>
        public ClassificacaoEnderecoCapturaOrcamentoVenda Item(int indice) => Itens[indice - 1];
    }

    public class ClassificacaoEnderecoCapturaOrcamentoVenda : ClasseNegocio
    {
        /// <summary>The category's oid (CATEGORIA_R), as the program's TipoClassificacaoEndereco numbers them.</summary>
        public int TipoClassificacao { get; set; }
    }
}
