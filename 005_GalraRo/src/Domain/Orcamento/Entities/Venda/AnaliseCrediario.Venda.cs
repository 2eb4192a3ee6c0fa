/*
 * Decides whether a Pedido may go ahead on credit by checking three restrictions: a blocked
 * client, the longest overdue delay, and the credit limit. Each Aprovar method first clears its
 * flag in the order, then sets it to released when the restriction does not apply. When the
 * restriction does apply, the flag is set only if a password lookup finds a SenhaLiberacao with
 * the matching permission; in that case the method also writes the password code and a history
 * entry on the order. The Situacao properties read those flags back as messages, so they mean
 * something only after the matching Aprovar call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalraRo.Comum;
using GalraRo.Core;
using GalraRo.Entidades.Comum;
using GalraRo.Entidades.Venda;
using GalraRo.Financeiro;
using GalraRo.Repositorios.Comum;
using GalraRo.Spring.Data;

namespace GalraRo.Domain.Orcamento.Entities.Venda
{
    public class AnaliseCrediario
    {
        /// <summary>
        /// The flag values stored per IndiceSituacaoCrediario in the order: "1" means released, and
        /// the single space means not released.
        /// </summary>
        private const string _liberado = "1";
        private const string _naoLiberado = " ";

        private Pedido _pedido;

        private double _saldoCredito;

        /// <summary>
        /// Starts true, and only AnalisarAutonomiaLimiteCredito changes it, so its last value
        /// carries over between calls on the same instance.
        /// </summary>
        private bool _senhaComAutonomia;

        /// <summary>
        /// The last SenhaLiberacao found for each check, or null when the lookup found none; kept
        /// as a field because AnalisarAutonomiaLimiteCredito reads _senhaLimite.
        /// </summary>
        private SenhaLiberacao _senhaBloqueio;

        private SenhaLiberacao _senhaAtraso;

        private SenhaLiberacao _senhaLimite;

        public AnaliseCrediario(Pedido pedido)
        {
            // A null pedido also ends here with a NullReferenceException, because pedido.Cliente
            // is read on it.
            if (pedido.Cliente == null)
                throw new NullReferenceException("Pedido sem cliente para aprovação de crédito.");

            _pedido = pedido;
            _senhaComAutonomia = true;
        }

        public string SituacaoLiberacaoBloqueio
        {
            get { return _pedido.ObterSituacaoCrediarioIndice(IndiceSituacaoCrediario.Bloqueio) == _liberado ? "Liberado" : "Senha não encontrada ou sem permissão"; }
        }

        public string SituacaoLiberacaoAtraso
        {
            get { return _pedido.ObterSituacaoCrediarioIndice(IndiceSituacaoCrediario.MaiorAtraso) == _liberado ? "Liberado" : "Senha não encontrada ou sem permissão"; }
        }

        public string SituacaoLiberacaoLimite
        {
            // The autonomy message appears only after _senhaComAutonomia was set false; a missing
            // password or a password without permission both give the generic message.
            get { return _pedido.ObterSituacaoCrediarioIndice(IndiceSituacaoCrediario.LimiteCredito) == _liberado ? "Liberado" : !_senhaComAutonomia ? "Senha não possui autorização para liberar o orçamento com saldo neste valor." : "Senha não encontrada ou sem permissão"; }
        }

        #region AnaliseCrediarioComSenha

        /// <summary>
        /// Changes no flag; it only adds history entry "2" when LIMCRED is "3", the largest monthly
        /// installment is over the monthly limit, and the limit flag is already released with a
        /// LibLimi code, so it belongs after AprovarLimiteCredito.
        /// </summary>
        public virtual void AprovarLimiteCreditoMensal()
        {
            if (Parametro.Igual("LIMCRED", "3", false))
                if (_pedido.Cliente.ObterMaiorParcelaMensal(_pedido.Numero) > _pedido.Cliente.ObterLimiteMensalFichaCredito())
                    if (!string.IsNullOrEmpty(_pedido.LibLimi) && _pedido.ObterSituacaoCrediarioIndice(IndiceSituacaoCrediario.LimiteCredito) == _liberado)
                        _pedido.AdicionarHistorico("Liberação de venda para cliente acima do limite mensal", _pedido.LibLimi, "2");
        }

        public virtual void AprovarLimiteCredito(string senha)
        {
            // Reset first so that a failed lookup or failed autonomy check leaves the flag not
            // released instead of keeping an earlier release.
            _pedido.AtualizarSituacaoCrediarioIndice(IndiceSituacaoCrediario.LimiteCredito, _naoLiberado);

            AnalisarLimiteCredito(ObterTotalPedidoPrazo());

            // Only a negative balance needs a password; zero or more releases the flag right away.
            if (_saldoCredito < 0)
            {
                _senhaLimite = DomainBaseRepository<SenhaLiberacao, ISenhaLiberacaoRepository>.Repository.ObterPorSenha(senha);

                if (_senhaLimite != null && _senhaLimite.SenhaComPermissao(new List<string>() { "TIPO_LIBERACAO_LIBLIMI" }))
                {
                    AnalisarAutonomiaLimiteCredito();

                    // If the password lacks autonomy for this excess, nothing is written and the
                    // flag stays not released, which SituacaoLiberacaoLimite reports.
                    if (_senhaComAutonomia)
                    {
                        _pedido.LibLimi = _senhaLimite.Codigo;

                        _pedido.AdicionarHistorico("Liberação de venda para cliente sem crédito", _pedido.LibLimi, "4");

                        _pedido.AtualizarSituacaoCrediarioIndice(IndiceSituacaoCrediario.LimiteCredito, _liberado);
                    }
                }
            }
            else
            {
                _pedido.AtualizarSituacaoCrediarioIndice(IndiceSituacaoCrediario.LimiteCredito, _liberado);
            }
        }

        public virtual void AprovarMaiorAtraso(string senha)
        {
            _pedido.AtualizarSituacaoCrediarioIndice(IndiceSituacaoCrediario.MaiorAtraso, _naoLiberado);

            // The check applies only when CONSIDERA_ATRASO is "S" and the client's longest delay
            // is strictly over MAIOR_ATRASO_PERMITIDO; a delay equal to the allowed days is
            // released without a password.
            if (Parametro.Igual("CONSIDERA_ATRASO", "S", false) && _pedido.Cliente.ObterDiasMaiorAtraso() > Parametro.Obter("MAIOR_ATRASO_PERMITIDO").ToInt32())
            {
                _senhaAtraso = DomainBaseRepository<SenhaLiberacao, ISenhaLiberacaoRepository>.Repository.ObterPorSenha(senha);

                if (_senhaAtraso != null && _senhaAtraso.SenhaComPermissao(new List<string>() { "TIPO_LIBERACAO_LIBATRA" }))
                {
                    _pedido.LibAtra = _senhaAtraso.Codigo;

                    _pedido.AdicionarHistorico("Liberação de venda para cliente com atraso", _pedido.LibAtra, "3");

                    _pedido.AtualizarSituacaoCrediarioIndice(IndiceSituacaoCrediario.MaiorAtraso, _liberado);
                }
            }
            else
            {
                _pedido.AtualizarSituacaoCrediarioIndice(IndiceSituacaoCrediario.MaiorAtraso, _liberado);
            }
        }

        public virtual void AprovarCreditoBloqueado(string senha)
        {
            _pedido.AtualizarSituacaoCrediarioIndice(IndiceSituacaoCrediario.Bloqueio, _naoLiberado);

            // Only clients whose credit type is Bloqueado need a password here; every other client
            // is released directly.
            if (_pedido.Cliente.TipoLimiteCredito(TipoCredito.Bloqueado))
            {
                _senhaBloqueio = DomainBaseRepository<SenhaLiberacao, ISenhaLiberacaoRepository>.Repository.ObterPorSenha(senha);

                if (_senhaBloqueio != null && _senhaBloqueio.SenhaComPermissao(new List<string>() { "TIPO_LIBERACAO_LIBBLOQ" }))
                {
                    _pedido.LibBloq = _senhaBloqueio.Codigo;

                    _pedido.AdicionarHistorico("Liberação de venda para cliente bloqueado", _pedido.LibBloq, "1");

                    _pedido.AtualizarSituacaoCrediarioIndice(IndiceSituacaoCrediario.Bloqueio, _liberado);
                }
            }
            else
            {
                _pedido.AtualizarSituacaoCrediarioIndice(IndiceSituacaoCrediario.Bloqueio, _liberado);
            }
        }

        #endregion

        #region Utilidades

        private void AnalisarAutonomiaLimiteCredito()
        {
            // Skipped when RESTRINGIR_ACESSO_CREDIARIO is "S" or the balance is not negative, and
            // then _senhaComAutonomia keeps its current value.
            if (_saldoCredito < 0 && !Parametro.Igual("RESTRINGIR_ACESSO_CREDIARIO", "S", false))
            {
                // Example: a balance of -300 gives an excess of 300; with a percentual of 500 and
                // a valorMaximo of 200, PercentualAcrescimo passes, but ValorFaixa and the
                // combined method fail.
                var LimiteExcedido = Math.Abs(_saldoCredito);

                var metodoAutonomia = Parametro.Obter("METODO_LIBERACAO_LIMITE_CREDITO").ToInt32();

                // The percentual is the password's percentage of the client's credit-sheet limit,
                // rounded to two places and compared in currency units like valorMaximo.
                var valorMaximo = _senhaLimite.AutonomiaSenhaVenda.ValorMaximoLimiteCredito;

                var percentual = Math.Round(((_senhaLimite.AutonomiaSenhaVenda.PercentualAcrescimoLimiteCredito / 100) * _pedido.Cliente.ObterLimiteFichaCredito()), 2);

                // If the parameter matches none of the three methods, _senhaComAutonomia is left
                // unchanged.
                if (metodoAutonomia == (MetodoAutonomiaLiberacaoCredito.PercentualAcrescimoEValorFaixa).ToInt32())
                    _senhaComAutonomia = percentual >= LimiteExcedido && valorMaximo >= LimiteExcedido;

                if (metodoAutonomia == (MetodoAutonomiaLiberacaoCredito.ValorFaixa).ToInt32())
                    _senhaComAutonomia = valorMaximo >= LimiteExcedido;

                if (metodoAutonomia == (MetodoAutonomiaLiberacaoCredito.PercentualAcrescimo).ToInt32())
                    _senhaComAutonomia = percentual >= LimiteExcedido;
            }
        }

        private double ObterTotalPedidoPrazo()
        {
            double totalPedido = 0;
            double entrada = 0;

            // With no Prazo installments the result is 0 and entries are not subtracted;
            // otherwise, for example, Prazo 300 + 200 minus a credit-note entrada of 100 gives
            // 400.
            if (_pedido.Parcelas.Where(x => x.Tipo == TipoParcela.Prazo).HasItems())
            {
                totalPedido = _pedido.Parcelas.Where(x => x.Tipo == TipoParcela.Prazo).Sum(x => x.Valor);

                // Only entrada installments whose document type is the credit-note type reduce the
                // total; other entradas are ignored.
                entrada = _pedido.Parcelas.Where(x => x.Tipo == TipoParcela.Entrada && x.OidTipoDeDocumento == TiposDeTipoDeDocumento.TipoDeNotaDeCredito.ToInt32()).Sum(x => x.Valor);
            }

            return totalPedido - entrada;
        }

        /// <summary>
        /// Sets _saldoCredito, which AprovarLimiteCredito and AnalisarAutonomiaLimiteCredito read
        /// afterwards, so it must run before either of them uses it.
        /// </summary>
        private void AnalisarLimiteCredito(double totalPedidoAtual)
        {
            double financeiro = 0;

            if (_pedido.Cliente.TipoLimiteCredito(TipoCredito.Liberado))
            {
                financeiro = _pedido.Cliente.ObterLimiteFichaCredito();

                // For a Liberado client the balance is the credit-sheet limit when positive, or
                // else the order's own term total, so a non-negative total never asks for a
                // password.
                financeiro = financeiro > 0 ? financeiro : totalPedidoAtual;
            }
            else
            {
                // Example: a limit of 1000, overdue 200, due 300 and order 600 give 1000 - 1100 =
                // -100, so a password is required.
                double valorContasAReceber = _pedido.Cliente.ObterValorTotalVencido() + _pedido.Cliente.ObterValorTotalAVencer() + totalPedidoAtual;

                // When PEDIDO_ABERTO_SALDO_CLIENTE is "S", the client's other open orders also
                // count against the limit; the current order number is passed in.
                if (Parametro.Igual("PEDIDO_ABERTO_SALDO_CLIENTE", "S", false))
                    valorContasAReceber += _pedido.Cliente.ObterTotalPedidosEmAberto(_pedido.Numero);

                financeiro = _pedido.Cliente.ObterLimiteFichaCredito() - valorContasAReceber;
            }

            _saldoCredito = Math.Round(financeiro, 2);
        }

        #endregion
    }
}
