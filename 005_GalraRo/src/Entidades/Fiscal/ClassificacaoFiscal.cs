/*
 * Holds the tax classification data for a product group, namely the IPI rate, the PIS/COFINS
 * situation codes and rates for exits and entries, and the import rates, with a second PIS/COFINS
 * set kept apart under the Lucro Presumido names. Salvar hands the instance to the inherited
 * repository for persistence.
 */
using GalraRo.Repositorios.Fiscal;
using GalraRo.Spring.Data;

namespace GalraRo.Entidades.Fiscal
{
    /// <summary>
    /// Resposavel por armazenar todos os dados de uma Classificação Fiscal.
    /// </summary>
    public class ClassificacaoFiscal : DomainBaseRepository<ClassificacaoFiscal, IClassificacaoFiscalRepository>
    {
        public virtual string Codigo { get; set; }
        public virtual string CodigoExibicao { get; set; }
        public virtual string Descricao { get; set; }
        /// <summary>
        /// Nullable, so "no rate set" stays distinct from a rate of zero; the other nullable rates
        /// below work the same way.
        /// </summary>
        public virtual double? PercentualIPI { get; set; }
        public virtual string CodigoMensagem { get; set; }
        public virtual string IsentoOutras { get; set; }
        public virtual double? SubstituicaoTributaria { get; set; }
        public virtual string CodigoImpressao { get; set; }
        public virtual int? TipoIsencaoPisCofins { get; set; }
        public virtual double? ValorMaximoIsencao23 { get; set; }
        public virtual double? ValorMaximoIsencao4 { get; set; }
        public virtual string CstPisSaida { get; set; }
        public virtual string CstCofinsSaida { get; set; }
        public virtual string CstPisEntrada { get; set; }
        public virtual string CstCofinsEntrada { get; set; }
        public virtual double? AliquotaPis { get; set; }
        public virtual double? AliquotaCofins { get; set; }
        public virtual double? AliquotaCofinsImportacao { get; set; }
        public virtual double? AliquotaImpostoImportacao { get; set; }
        /// <summary>
        /// Mirrors the PIS/COFINS codes and rates above for the Lucro Presumido regime, but this
        /// set has no counterpart for AliquotaImpostoImportacao.
        /// </summary>
        public virtual string CstPisSaidaLucroPresumido { get; set; }
        public virtual string CstCofinsSaidaLucroPresumido { get; set; }
        public virtual string CstPisEntradaLucroPresumido { get; set; }
        public virtual string CstCofinsEntradaLucroPresumido { get; set; }
        public virtual double? AliquotaPisLucroPresumido { get; set; }
        public virtual double? AliquotaCofinsLucroPresumido { get; set; }
        public virtual double? AliquotaCofinsImportacaoLucroPresumido { get; set; }
        /// <summary>
        /// Saves with a single call to the inherited Repository, passing the whole instance; it
        /// adds no validation of its own.
        /// </summary>
        public virtual void Salvar()
        {
            Repository.SaveOrUpdate(this);
        }
    }
}
