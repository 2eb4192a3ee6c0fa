/*
 * Models a person record whose extra registration data, commercial address and phone are read
 * lazily and cached in backing fields, either from additional-data entries, from the repository or
 * from the loaded communications. Credit-check helpers compute figures from the loaded
 * receivables, sales orders and credit-limit history, and only yield non-zero results when those
 * collections have items. Contract-driven methods update or create communications and addresses in
 * the owned lists. A person built with the public constructor is flagged as new, so its first
 * SaveOrUpdate also creates its category classification and then clears the flag.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Collections.Generic;
using GalraRo.Financeiro;
using GalraRo.Comum;
using GalraRo.Comum.Contratos;
using GalraRo.Entidades.Cliente;
using GalraRo.Entidades.Financeiro;
using GalraRo.Spring.Data;
using GalraRo.Repositorios.Comum;
using GalraRo.Domain.Orcamento.Entities.Venda;
using GalraRo.Entidades.Venda;
using GalraRo.Core;

namespace GalraRo.Entidades.Comum
{
    public class Pessoa : ItemBase<Pessoa, IPessoaRepository>
    {
        /// <summary>
        /// Set to true only by the public constructor; SaveOrUpdate reads it to create the category
        /// classification once and then resets it.
        /// </summary>
        public virtual bool Novo { get; set; }

        protected Pessoa() : base(46, 7) { }
        
        /// <summary>
        /// Marks the instance as new so the next SaveOrUpdate runs CriarCategoria.
        /// </summary>
        public Pessoa(CategoriaPessoa categoria) : this()
        {
            this.Categoria = categoria;
            this.Novo = true;
        }

        public virtual CategoriaPessoa Categoria { get; }
        public virtual IList<Comunicacao> Comunicacoes { get; set; }
        public virtual string CpfCnpj { get; protected set; }
        /// <summary>
        /// Caches the state registration; an empty value counts as not loaded.
        /// </summary>
        private string _inscricaoEstadual;

        public virtual string InscricaoEstadual
        {
            get
            {
                // Only a non-empty value is cached, so an empty lookup result is fetched again on
                // every read.
                if (!string.IsNullOrEmpty(_inscricaoEstadual))
                {
                    return _inscricaoEstadual;
                }

                // The additional-data code depends on CID: the individual-person code when it is
                // 45, the legal-entity code for any other value.
                var tipoDado = this.CID == 45
                    ? CodigosDadoAdicional.InscricaoEstadualPessoaFisica.ToInt32()
                    : CodigosDadoAdicional.InscricaoEstadualPessoaJuridica.ToInt32();

                var texto = ObterAditivoTexto(tipoDado);
                _inscricaoEstadual = texto;

                return _inscricaoEstadual;
            }
            set { _inscricaoEstadual = value; }
        }

        private string _inscricaoSuframa;

        public virtual string InscricaoSuframa
        {
            // Same lazy pattern as InscricaoEstadual: a null or empty cache triggers a new
            // additional-data lookup.
            get { return string.IsNullOrEmpty(_inscricaoSuframa) ? _inscricaoSuframa = this.ObterAditivoTexto(CodigosDadoAdicional.InscricaoSuframa.ToInt32()) : _inscricaoSuframa; }
            set { _inscricaoSuframa = value; }
        }

        public virtual IList<EnderecoPessoa> Enderecos { get; set; }
        public virtual string RazaoSocial { get; set; }
        private EnderecoPessoa _enderecoComercial;

        public virtual EnderecoPessoa EnderecoComercial
        {
            get
            {
                // Loaded from the repository by Codigo on first access; a null result is not
                // cached, so the repository is queried again on the next read.
                if (_enderecoComercial != null) return _enderecoComercial;
                _enderecoComercial = Repository.ObterEnderecoComercial(this.Codigo);
                return _enderecoComercial;
            }
            set { _enderecoComercial = value; }
        }

        private string _telefone;

        public virtual string Telefone
        {
            get
            {
                // The first communication of type Telefone supplies the value; if none exists the
                // field stays null and the list is scanned again on the next read.
                if (_telefone != null) return _telefone;
                foreach (var comunicacao in this.Comunicacoes)
                {
                    if (comunicacao.Tipo.Equals(TipoComunicacao.Telefone))
                    {
                        _telefone = comunicacao.Valor;
                        break;
                    }
                }
                return _telefone;
            }
            set { _telefone = value; }
        }
        public virtual string Celular { get; set; }
        public virtual IList<HistoricoLimiteCredito> HistoricoLimiteCredito { get; set; }
        public virtual IList<ContaReceber> ContasReceber { get; set; }
        public virtual IList<Classificacao> Classificacoes { get; set; }
        public virtual IList<Pedido> PedidosVenda { get; set; }

        /// <summary>
        /// Finds the largest monthly total by merging receivables in situation 2347 with the
        /// instalments of the order numbered numeroPedidoAtual, grouped by month number only, so
        /// the same month of different years falls in one group. Example: receivables of 100 and 50
        /// in March plus a March order instalment of 30 give March 180, which is returned if no
        /// other month is higher.
        /// </summary>
        public virtual double ObterMaiorParcelaMensal(int numeroPedidoAtual)
        {
            var maiorParcela = 0d;

            if (this.ContasReceber.HasItems() && this.PedidosVenda.HasItems())
            {
                // If no order matches the number, no current-order instalments are added;
                // every instalment must also have a due date, since
                // Vencimento.Value is read directly.
                var parcelasPedidoAtual = this.PedidosVenda.Where(x => x.Numero == numeroPedidoAtual).Select(x => x.Parcelas).ToList();
                var agrupamentoMesAno = this.ContasReceber.Where(x => x.CodigoSituacao == 2347)
                                    .GroupBy(x => x.DataVencimento.Month)
                                    .Select(x => new { Mes = x.Key, Valor = (double)Math.Round(x.Sum(z => z.Valor), 2) })
                                    .Concat(parcelasPedidoAtual.Take(1).SelectMany(x => x).GroupBy(x => x.Vencimento.Value.Month)
                                                              .Select(x => new { Mes = x.Key, Valor = Math.Round(x.Sum(z => z.Valor), 2) }))
                                    .GroupBy(x => x.Mes).Select(x => new { Mes = x.Key, Valor = Math.Round(x.Sum(z => z.Valor), 2) }).ToList();

                if (agrupamentoMesAno.HasItems())
                    maiorParcela = agrupamentoMesAno.Max(x => x.Valor);
            }
            return maiorParcela;
        }

        /// <summary>
        /// Verifica o maior atraso na CR da pessoa.
        /// </summary>
        public virtual int ObterDiasMaiorAtraso()
        {
            // Returns 0 when there are no receivables or none is overdue.
            var maiorDiasAtraso = 0;

            if (ContasReceber.HasItems())
            {
                // Keeps open receivables in situation 2347 whose forecast situation is not 2 and
                // whose due date is before today, measured in whole days.
                var lstContasAtrasadas = ContasReceber.Where(x => x.ValorPendente > 0)
                                                      .Where(x => x.CodigoSituacao == 2347)
                                                      .Where(x => x.CodigoSituacaoPrevisao != 2)
                                                      .Where(x => (DateTime.Now.Date - x.DataVencimento).TotalDays.ToInt32() > 0)
                                                      .ToList();

                if (lstContasAtrasadas.HasItems())
                    maiorDiasAtraso = lstContasAtrasadas.Max(x => (DateTime.Now.Date - x.DataVencimento).TotalDays.ToInt32());
            }
            return maiorDiasAtraso;
        }

        /// <summary>
        /// Sums the Prazo-type instalments of every order still awaiting invoicing, leaving out the
        /// order numbered numeroPedido so it is not counted twice against the client.
        /// </summary>
        public virtual double ObterTotalPedidosEmAberto(int numeroPedido)
        {
            var totalPedidosEmAberto = 0d;
            if (this.PedidosVenda.HasItems())
                totalPedidosEmAberto = this.PedidosVenda.Where(x => x.Situacao == SituacaoVenda.AguardandoFaturamento)
                                                        .Where(x => x.Numero != numeroPedido)
                                                        .Select(x => x.Parcelas.Where(y => y.Tipo == TipoParcela.Prazo)
                                                        .Sum(z => z.Valor))
                                                        .Sum().ToDouble();

            return totalPedidosEmAberto;
        }

        public virtual double ObterValorTotalVencido()
        {
            // The cut-off moves back by the MAIOR_ATRASO_PERMITIDO parameter in days. Example:
            // with 5 and today the 20th, only items due before the 15th count as overdue.
            var vencidoAte = DateTime.Now.Date.AddDays(-Parametro.Obter("MAIOR_ATRASO_PERMITIDO").ToInt32());
            var totalVencido = 0D;

            if (this.ContasReceber.HasItems())
            {
                var lstContasVencidas = this.ContasReceber.Where(x => x.ValorPendente > 0)
                                                            .Where(x => x.CodigoSituacao == 2347)
                                                            .Where(x => x.CodigoSituacaoPrevisao == 3)
                                                            .Where(x => x.DataVencimento.Date < vencidoAte.Date)
                                                            .ToList();

                // Persons holding the Financeira classification have receivables of the listed
                // document types left out of the total.
                if (this.Classificacoes != null && this.Classificacoes.Any(x => x.Categoria.Codigo == CategoriaPessoa.Financeira.ToInt32()))
                    lstContasVencidas = lstContasVencidas.Where(x => !new List<int> { 16200, 17752, 26572, 26578, 17763 }.Contains(x.TipoDocumento.Codigo)).ToList();

                if (lstContasVencidas.HasItems())
                    totalVencido = lstContasVencidas.Sum(x => x.ValorPendente).ToDouble();
            }
            return totalVencido;

        }

        /// <summary>
        ///     Obtem o total das contas a vencer em aberto, desprezando as NF de venda
        /// </summary>
        /// <returns>Total no tipo Double</returns>
        public virtual double ObterValorTotalAVencer()
        {
            var totalAVencer = 0D;

            if (this.ContasReceber.HasItems())
            {
                // When this parameter is S, receivables with forecast situation 1 count as well as
                // 3.
                var considerarPrevisto = Parametro.Igual("UTILIZA_CONFIRMACAO_CR_EMISSAO_NF", "S", false);
                // When this parameter is N, only items due today or later are kept; otherwise
                // items with a negative Valor are kept whatever their due date.
                var naoAbaterCredito = Parametro.Igual("ABATER_CREDITOS_CONSULTA_TITULOS_ABERTO", "N", false);

                var lstContasAVencer = this.ContasReceber
                                           .Where(x => x.CodigoSituacao == 2347)
                                           .Where(x => considerarPrevisto ? new[] { 3, 1 }.Contains(x.CodigoSituacaoPrevisao) :  x.CodigoSituacaoPrevisao == 3)
                                           .Where(x => naoAbaterCredito ? x.DataVencimento.Date >= DateTime.Now.Date : x.DataVencimento.Date >= DateTime.Now.Date || x.Valor < 0)
                                           .ToList();

                // Persons with a classification of category 17752 have the listed document types
                // left out, as in ObterValorTotalVencido.
                if (this.Classificacoes != null && this.Classificacoes.Any(x => x.Categoria.Codigo == 17752))
                    lstContasAVencer = lstContasAVencer.Where(x => !new List<int> { 16200, 17752, 26572, 26578, 17763 }.Contains(x.TipoDocumento.Codigo)).ToList();

                if (lstContasAVencer.HasItems())
                    totalAVencer = lstContasAVencer.Sum(x => x.ValorPendente).ToDouble();
            }
            return totalAVencer;

        }

        /// <summary>
        ///     Obtem o último valor de limite de crédito do cliente
        /// </summary>
        /// <returns>Valor em Double</returns>
        public virtual double ObterLimiteFichaCredito()
        {
            var histLimCredito = ObterUltimoHistoricoLimiteCredito();
            // Returns 0 when there is no limit history.
            return histLimCredito != null ? histLimCredito.Limite : 0;
        }

        /// <summary>
        ///     Obtem o último valor de limite mensal do cliente
        /// </summary>
        /// <returns>Valor em Double</returns>
        public virtual double ObterLimiteMensalFichaCredito()
        {
            var histLimCredito = ObterUltimoHistoricoLimiteCredito();
            return histLimCredito != null ? histLimCredito.LimiteMensal : 0;
        }

        /// <summary>
        ///     Verifica último tipo de limite de crédito do cliente
        /// </summary>
        /// <returns>true ou false conforme o tipo</returns>
        public virtual bool TipoLimiteCredito(TipoCredito tipo)
        {
            var histLimCredito = ObterUltimoHistoricoLimiteCredito();
            return histLimCredito != null && histLimCredito.Tipo == tipo;
        }

        private HistoricoLimiteCredito ObterUltimoHistoricoLimiteCredito()
        {
            // The latest entry is taken as the one with the highest Codigo, not by date; empty
            // history gives null, which the three callers turn into 0 or false.
            return this.HistoricoLimiteCredito.OrderByDescending(x => x.Codigo).FirstOrDefault();
        }

        /// <summary>
        /// Updates or creates one communication from the contract and saves it at once; a null
        /// contract does nothing.
        /// </summary>
        public virtual void AtualizarComunicacao(ComunicacaoContract comunicacaoContract)
        {
            if (comunicacaoContract == null) return;
            // Match by Codigo first, then by type, value and address through
            // ObterComunicacaoPorTipoValorEndereco.
            var comunicacao = this.Comunicacoes?.FirstOrDefault(c => c.Codigo == comunicacaoContract.Codigo)
                ?? this.ObterComunicacaoPorTipoValorEndereco(comunicacaoContract.Tipo, comunicacaoContract.Valor, comunicacaoContract.CodigoEndereco);

            if (comunicacao == null)
            {
                comunicacao = new Comunicacao(Item);
                // The list is created on demand so a person without communications can receive its
                // first one.
                this.Comunicacoes = this.Comunicacoes ?? new List<Comunicacao>();
                this.Comunicacoes.Add(comunicacao);
            }

            comunicacao.Tipo = comunicacaoContract.Tipo;
            comunicacao.Valor = comunicacaoContract.Valor;
            if (comunicacaoContract.CodigoEndereco != null)
            {
                // Without an address code in the contract the communication is given the fixed
                // address code 7.
                comunicacao.DefinirEndereco(comunicacaoContract.CodigoEndereco.Value);
            }
            else
            {
                comunicacao.DefinirEndereco(7);
            }
            comunicacao.SaveOrUpdate();
        }

        /// <summary>
        /// Updates or creates one address in Enderecos from the contract; a null contract does
        /// nothing.
        /// </summary>
        public virtual void AtualizarEndereco(EnderecoPessoaContract enderecoContract)
        {
            if (enderecoContract == null) return;

            var enderecoPessoa = this.Enderecos?.FirstOrDefault(e => e.Codigo == enderecoContract.Codigo);

            if (enderecoPessoa == null)
            {
                // A new address is saved as soon as it is created, before the contract's fields
                // are copied onto it.
                enderecoPessoa = new EnderecoPessoa(this);
                enderecoPessoa.SaveOrUpdate();
                this.Enderecos = this.Enderecos ?? new List<EnderecoPessoa>();
                this.Enderecos.Add(enderecoPessoa);
            }

            enderecoPessoa.Bairro = enderecoContract.Bairro;
            enderecoPessoa.Cep = enderecoContract.Cep;
            enderecoPessoa.Complemento = enderecoContract.Complemento;
            enderecoPessoa.Numero = enderecoContract.Numero;
            enderecoPessoa.Referencia = enderecoContract.Referencia;
            enderecoPessoa.Rua = enderecoContract.Rua;
            enderecoPessoa.DefinirCidade(enderecoContract.Cidade);
            // The integration code is stored as text and only when the contract carries one.
            if (enderecoContract.CodigoIntegracao.HasValue) enderecoPessoa.DefinirCodigoIntegracao(enderecoContract.CodigoIntegracao.Value.ToString());

            // Classifications are only added, never removed, so repeated calls accumulate whatever
            // the contract sends.
            if(enderecoContract.Classificacoes?.Any() == true)
            {
                foreach (var classificacao in enderecoContract.Classificacoes)
                {
                    enderecoPessoa.AdicionarClassificacao(classificacao);
                }
            }
        }

        private void CriarCategoria()
        {
            // Only the Fornecedor category creates anything; every other category is left without
            // a classification here.
            switch (Categoria)
            {
                case CategoriaPessoa.Fornecedor:
                    CriarCategoriaFornecedor();
                    break;
                default:
                    break;
            }
        }

        private void CriarCategoriaFornecedor()
        {
            // Links a new Fornecedor classification to this person's Item by its Codigo and saves
            // it.
            var classificacao = new Classificacao();
            classificacao.DefinirCategoria(((int)CategoriaPessoa.Fornecedor));
            classificacao.DefinirItem(this.Item.Codigo);
            classificacao.SaveOrUpdate();
        }

        public virtual void DefinirCpfCnpj(string cpfCnpj)
        {
            this.CpfCnpj = cpfCnpj;
            // The value is also written as an additional-data entry, keeping the property and that
            // entry in step.
            AtualizarAditivo((int)CodigosDadoAdicional.CpfCnpj, cpfCnpj);
        }

        public virtual void DefinirInscricaoEstadual(string inscricaoEstadual)
        {
            // Writes under the same code the getter reads: the individual code when CID is 45,
            // otherwise the legal-entity code.
            var tipoDado = this.CID == 45
                ? CodigosDadoAdicional.InscricaoEstadualPessoaFisica.ToInt32()
                : CodigosDadoAdicional.InscricaoEstadualPessoaJuridica.ToInt32();
            AtualizarAditivo(tipoDado, inscricaoEstadual);
            // Updating the cache here keeps the next read of InscricaoEstadual from querying
            // again.
            _inscricaoEstadual = inscricaoEstadual;
        }

        /// <summary>
        /// Type and value must match exactly; the address must also match when either side has one.
        /// Example: with no codigoEndereco, a communication linked to an address only matches if
        /// that address has Codigo 0, because the missing code is compared as 0.
        /// </summary>
        public virtual Comunicacao ObterComunicacaoPorTipoValorEndereco(TipoComunicacao tipo, string valor, int? codigoEndereco = null)
        {
            return this.Comunicacoes?.FirstOrDefault(c =>
            {
                if (c.Endereco != null || codigoEndereco.HasValue)
                {
                    if (c.Endereco?.Codigo != codigoEndereco.GetValueOrDefault()) return false;
                }

                return c.Tipo == tipo && c.Valor == valor;
            });
        }

        public override void SaveOrUpdate()
        {
            // The base save and Flush run before the classification is created, and Novo is
            // cleared afterwards so later saves do not create another classification.
            base.SaveOrUpdate();
            this.Flush();
            if (Novo)
            {
                CriarCategoria();
                Novo = false;
            }
        }
    }
}
