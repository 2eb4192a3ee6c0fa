/*
 * Sets the sale purpose on an orcamento through an InvokeContext bound to its DynamicInstance,
 * then reads the stored value back into the entity; a private helper copies the TPO fields read
 * from a context into orcamento.TPO.
 */
namespace GalraRo.Venda.Regras.Orcamento
{
    using Integracao.Fenix;
    using GalraRo.Regras.Venda.Orcamento;

    public partial class OrcamentoRules : IOrcamentoRules
    {
        /// <summary>
        /// Each TPO field is fetched by its own Read call against the context's oTpo member.
        /// </summary>
        private static void _CarregarTPOOrcamento(Entidades.Venda.Orcamento.Orcamento orcamento, InvokeContext context)
        {
            orcamento.TPO.Oid = context.Read(i => i.ObterOID(), i => i.oTpo);
            orcamento.TPO.Codigo = context.Read(i => i.ObterCodigo(), i => i.oTpo);
            orcamento.TPO.Nome = context.Read(i => i.ObterNome(), i => i.oTpo);
            orcamento.TPO.HierarquiaMascara = context.Read(i => i.ObterHierarquiaMascara(), i => i.oTpo);
            orcamento.TPO.HierarquiaNumero = context.Read(i => i.ObterHierarquiaNumero(), i => i.oTpo);
        }

        public void AtualizarFinalidade(Entidades.Venda.Orcamento.Orcamento orcamento, string finalidadeVenda)
        {
            // The context is disposed when the using block ends, after the read-back.
            using (var context = new InvokeContext(FenixSession.GetCurrent(true), orcamento.DynamicInstance))
            {
                context.Call(i => i.DefinirFinalidade(finalidadeVenda), true, false, null, true);
                // The value is read back rather than copied from finalidadeVenda, so the entity
                // holds what the instance actually stored.
                orcamento.FinalidadeVenda = context.Read(i => i.ObterFinalidade());
            }
        }
    }
}
