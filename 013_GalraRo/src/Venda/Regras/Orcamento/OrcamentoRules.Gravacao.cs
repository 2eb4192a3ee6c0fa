/*
 * Saves a sales quote through an invoke context bound to the current session and the quote's
 * dynamic instance. Before saving, it clears old messages and the error log and sets an average
 * term looked up by the quote's total. After a successful save it copies the situation, number,
 * sequence and, when used, the DAV code back onto the quote. Outside the "REST" system it may also
 * write one release control entry. A second method reads the release password through its own
 * context.
 */
using System;
using System.Linq;
using System.Data.SqlClient;

using GalraRo.Core;
using GalraRo.Core.Enums;
using GalraRo.Comum;

using GalraRo.Entidades.Venda.Orcamento;
using GalraRo.Domain.Orcamento.Entities.Venda.Orcamento;
using GalraRo.Domain.Orcamento.Interfaces.Repositories.Venda.Orcamento;
using GalraRo.Repositorios.Venda.Orcamento;
using GalraRo.Integracao.Fenix;
using GalraRo.Spring.Data;
using GalraRo.Data;

using SituacaoVenda = GalraRo.Comum.SituacaoVenda;
namespace GalraRo.Venda.Regras.Orcamento
{
    public partial class OrcamentoRules : GalraRo.Regras.Venda.Orcamento.IOrcamentoRules
    {
        public bool SalvarOrcamento(Entidades.Venda.Orcamento.Orcamento orcamento, int sequencialAlteracao = 0)
        {
            using (var fc = new InvokeContext(FenixSession.GetCurrent(true), orcamento.DynamicInstance))
            {
                // Clearing messages and the log first keeps earlier messages out of the failure
                // check in the else branch.
                orcamento.CleanUserMessage();
                fc.Call(i => i.LimparLogErro(), true, false, null, true);
               
                // The average term is looked up by total value. With no match it is set to zero,
                // so no term from an earlier call stays on the instance.
                var vendaPrazoMedio = DomainBaseRepository<VendaPrazoMedio, IVendaPrazoMedioRepository>.Repository.ObterVendaPrazoMedio(orcamento.ValorTotal);
                if (vendaPrazoMedio != null)
                    fc.Call(i => i.nPrazoMedio = vendaPrazoMedio.PrazoMedio, true, false, null, true);
                else
                    fc.Call(i => i.nPrazoMedio = 0, true, false, null, true);

                // Gravar's result is cast to bool?, so a null result takes the failure branch just
                // like false.
                if ((bool?)fc.Call(i => i.Gravar(sequencialAlteracao), true, false, null, true) == true)
                {
                    // The raw situation code is mapped to a SituacaoVenda value through
                    // EnumHelper. These read-backs run only after a successful save.
                    orcamento.Situacao = (SituacaoVenda?)fc.Read(i => EnumHelper.GetItemByValue(typeof(SituacaoVenda), i.cSituacaoOrcamento));
                    orcamento.DescricaoSituacao = (string)fc.Read(i => i.ObterDescricaoSituacao());
                    orcamento.Numero = (int?)fc.Read(i => i.ObterNumeroPedido());
                    orcamento.SequencialAlteracao = (double)fc.Read(i => i.ObterSequencialAlteracao());

                    // CodigoDAV is read only when the instance reports DAV use. Otherwise it keeps
                    // whatever value it had.
                    if ((bool)fc.Call(i => i.VerificarSeUtilizaDav(), true, false, null, true))
                    {
                        orcamento.CodigoDAV = (string)fc.Read(i => i.ObterNumeroDav());
                    }

                    if (!FenixConfig.Sistema.Equals("REST"))
                    {
                        // At most one release entry is written per save, because the loop breaks
                        // at the first item whose delivery date, as a short date string, matches a
                        // slot. The entry takes CodSen from the slot that matched.
                        if ((orcamento.DataEncaixeCapacidadeCarga != null) && orcamento.DataEncaixeCapacidadeCarga.Any())
                        {
                            foreach (var item in orcamento.ItensOrcamento_(false))
                            {
                                // A null delivery date gives a null string, which matches only a
                                // slot whose Data is also null.
                                if (orcamento.DataEncaixeCapacidadeCarga.Any(x => x.Data == item.DataPrevisaoEntrega?.ToShortDateString()))
                                {
                                    var controleLiberacao = new ControleLiberacao();
                                    // Numero.Value throws if the save left the quote without a
                                    // number.
                                    controleLiberacao.rNumPed = (int)orcamento.Numero.Value;
                                    controleLiberacao.rItem = 7;
                                    controleLiberacao.rTipoLiberacao = 39421;
                                    controleLiberacao.codsen = orcamento.DataEncaixeCapacidadeCarga.First(x => x.Data == item.DataPrevisaoEntrega?.ToShortDateString()).CodSen;
                                    controleLiberacao.atualizadoem = DateTime.Now;
                                    DomainBaseRepository<ControleLiberacao, IControleLiberacaoRepository>.Repository.SaveOrUpdate(controleLiberacao);
                                    break;
                                }
                            }
                        }
                    }
                                        
                    // Properties are cleared only on success, after every read-back and the
                    // release entry.
                    fc.Call(i => i.LimparPropriedades(), true, false, null, true);
                }
                else
                {
                    // The generic message is added only when the failed save left no error and no
                    // other message, so a more specific reason is not buried.
                    if (!fc.HasErrors && !fc.HasUserMessage)
                        fc.AddUserMessage("O orçamento não pode ser salvo.\r\n Verifique se existem pendências no cadastro antes de prosseguir.", true, false);
                }
            }

            return true;
        }


        public string ObterSenhaLiberacaoCapacidadeCarga(Entidades.Venda.Orcamento.Orcamento orcamento)
        {
            using (var fc = new InvokeContext(FenixSession.GetCurrent(true), orcamento.DynamicInstance))
            {
               // The password comes straight from the quote's dynamic instance, read through a
               // separate context.
               return (string)fc.Read(i => i.ObterSenhaLiberacao());
            }           

        }
    }
}
