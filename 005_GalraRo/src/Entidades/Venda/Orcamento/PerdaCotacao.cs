/*
 * Persists one record that links a branch, customer, product, competitor and seller with quantity,
 * prices and ICMS, saved through the base repository. The product code and description shown to
 * users come from the linked Produto while their fields are empty. The motive description is
 * looked up from CodigoMotivo on demand. DefinirConcorrente fills the competitor name from a code,
 * and Salvar stamps the current time before saving.
 */
using System;
using GalraRo.Repositorios.Comum;
using GalraRo.Repositorios.Venda.Orcamento;
using GalraRo.Spring.Data;

namespace GalraRo.Entidades.Venda.Orcamento
{
    using Empresa = Entidades.Empresa;

    public class PerdaCotacao : DomainBaseRepository<PerdaCotacao, IPerdaCotacaoRepository>
    {
        /// <summary>
        /// An empty string means not yet set; the getters fill these fields from Produto on read.
        /// </summary>
        private string _codigoProdutoExibicao = string.Empty;
        private string _descricaoProdutoExibicao = string.Empty;
        private Comum.Motivo _motivo;

        public virtual int Codigo { get; set; }

        public virtual Empresa.FilialOrcamento Filial { get; set; }
        public virtual string CodigoFilial { get; set; }

        public virtual Cliente.Cliente Cliente { get; set; }
        public virtual int OidCliente { get; set; }

        public virtual Produto.Produto Produto { get; set; }
        public virtual string CodigoProduto { get; set; }

        public virtual string CodigoProdutoExibicao
        {
            get
            {
                // Only fills from Produto while the field is empty, so a non-empty value set by
                // the caller is kept. If Produto.CodigoProduto is itself empty, the lookup repeats
                // on every read.
                if (_codigoProdutoExibicao == string.Empty && Produto != null)
                {
                    _codigoProdutoExibicao = Produto.CodigoProduto;
                }
                return _codigoProdutoExibicao;
            }
            set { _codigoProdutoExibicao = value; }
        }

        public virtual string DescricaoProduto { get; set; }

        public virtual string DescricaoProdutoExibicao
        {
            get
            {
                if (_descricaoProdutoExibicao == string.Empty && Produto != null)
                {
                    _descricaoProdutoExibicao = Produto.DescricaoExibicao;
                }
                return _descricaoProdutoExibicao;
            }
            set { _descricaoProdutoExibicao = value; }
        }

        public virtual DateTime DataMovimentacao { get; set; }
        public virtual double Quantidade { get; set; }

        public virtual string CodigoMotivo { get; set; }

        public virtual string DescricaoMotivo
        {
            get
            {
                // The result is cached only when found; a null lookup leaves _motivo null, so the
                // repository is queried again on the next read.
                if (_motivo == null) _motivo = Comum.Motivo.Repository.Get(CodigoMotivo);
                // Null when no motive matches CodigoMotivo.
                return _motivo != null ? _motivo.Nome : null;
            }
        }

        public virtual Empresa.Concorrente Concorrente { get; set; }
        public virtual string NomeConcorrente { get; set; }
        public virtual double PrecoConcorrente { get; set; }
        public virtual double PrecoVenda { get; set; }
        public virtual int Moeda { get; set; }
        public virtual string Observacao { get; set; }

        public virtual Entidades.Vendedor.Vendedor Vendedor { get; set; }
        public virtual string CodigoVendedor { get; set; }
        public virtual double ICMS { get; set; }

        public virtual int NumeroPedido { get; set; }

        /// <summary>
        /// Método que define o concorrente pelo código.
        /// Realiza a validação se o mesmo é diferente de zero.
        /// </summary>
        /// <param name="codigoConcorrente">O código do concorrente.</param>
        public virtual void DefinirConcorrente(int codigoConcorrente)
        {
            // A code of zero skips the repository lookup and leaves the name empty, as does a code
            // with no match.
            var concorrente = codigoConcorrente == 0 ? null : Empresa.Concorrente.Repository.Obter(codigoConcorrente);
            // Names longer than 30 characters are cut to their first 30, so a 35-character name
            // keeps 30 and a 20-character name stays whole. Null or empty names are kept as they
            // are.
            NomeConcorrente = concorrente != null
                ? !(string.IsNullOrEmpty(concorrente.Nome) || concorrente.Nome.Length <= 30) ? concorrente.Nome.Substring(0, 30) : concorrente.Nome
                : string.Empty;
        }

        /// <summary>
        /// Método que define o produto.
        /// </summary>
        /// <param name="codigoProduto">O código do produto.</param>
        public virtual void DefinirProduto(string codigoProduto)
        {
            CodigoProduto = codigoProduto;
        }

        /// <summary>
        /// Método que realiza o salvar da entidade.
        /// Sempre considera a hora atual para a inserção.
        /// </summary>
        public virtual void Salvar()
        {
            // Overwrites any date the caller set, so the record always carries the moment of
            // saving.
            DataMovimentacao = DateTime.Now;

            SaveOrUpdate();
        }
    }
}
