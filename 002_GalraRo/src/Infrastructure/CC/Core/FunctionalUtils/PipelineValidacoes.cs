/*
 * Collects validation checks over one data object and runs them in the order they were added,
 * stopping at the first failure. Adicionar returns the pipeline itself, so calls can be chained.
 * Executar then yields a result holding the validity, the failing message and the data.
 * Executar_DispararDomainLayerException turns a failure into an exception.
 */
using GalraRo.Core.Exceptions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GalraRo.Infrastructure.CC.Core.FunctionalUtils
{
    public class PipelineValidacoes<T>
    {
        public PipelineValidacoes(T Dados = default(T))
        {
            this.Dados = Dados;
            this.Validacoes = new List<DadosValidacao<T>>();
        }

        public T Dados { get; set; }
        public List<DadosValidacao<T>> Validacoes { get; set; }

        public PipelineValidacoes<T> Adicionar(Func<T, bool> validacaoFn, string mensagem)
        {
            // The fixed message is wrapped as a function, so both overloads store the same shape.
            return Adicionar(validacaoFn, (Dados) => mensagem);
        }

        public PipelineValidacoes<T> Adicionar(Func<T, bool> validacaoFn, Func<T, string> mensagemFn)
        {
            this.Validacoes.Add(new DadosValidacao<T> { ValidacaoFn = validacaoFn, MensagemFn = mensagemFn });
            return this;
        }

        public ResultadoValidacao<T> Executar()
        {
            // With no checks, the seed is returned, which is valid. If A passes and B fails, the
            // result carries B's message, and C's function is never called.
            return this.Validacoes.
                Aggregate
                (
                    seed: new ResultadoValidacao<T> { DadosValidos = true, Mensagem = null, Dados = this.Dados },
                    func: (resultadoValidacao, validacaoAtual) =>
                    {
                        // After a failure the invalid result passes through unchanged, which keeps
                        // the first message.
                        if (!resultadoValidacao.DadosValidos) return resultadoValidacao;

                        if (!validacaoAtual.ValidacaoFn(resultadoValidacao.Dados))
                            return new ResultadoValidacao<T>
                            {
                                DadosValidos = false,
                                Mensagem = validacaoAtual.MensagemFn(resultadoValidacao.Dados),
                                Dados = this.Dados
                            };
                        return resultadoValidacao;
                    }
                );
        }

        public void Executar_DispararDomainLayerException()
        {
            this.Executar().
                Pipe(r =>
                {
                    // The exception carries the message from the first failing check only.
                    if (!r.DadosValidos) throw new DomainLayerException(r.Mensagem);
                });
        }
    }
    public class DadosValidacao<T> 
    {
        public Func<T, bool> ValidacaoFn { get; set; }
        public Func<T, string> MensagemFn { get; set; }
    }

    public class ResultadoValidacao<T>
    {
        public bool DadosValidos { get; set; }
        public string Mensagem { get; set; }
        public T Dados { get; set; }
    }
}
