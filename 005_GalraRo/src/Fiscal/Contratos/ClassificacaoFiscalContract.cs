/*
 * Transfers a fiscal classification between layers as a flat property bag with no behaviour.
 * PercentualIPI is a non-nullable double, so an absent value reads as 0. Most other rates are
 * nullable and can tell "not set" apart from zero.
 */
using System;
using GalraRo.Core;
using GalraRo.Entidades.Comum;

namespace GalraRo.Fiscal.Contratos
{
    public class ClassificacaoFiscalContract : ContractBase
    {
        public string Codigo { get; set; }
        public string CodigoExibicao { get; set; }
        public string Descricao { get; set; }
        public double PercentualIPI { get; set; }
        public string CodigoMensagem { get; set; }
        /// <summary>
        /// Held as a string rather than a bool, so callers compare text values.
        /// </summary>
        public string IsentoOutras { get; set; }
        public double? SubstituicaoTributaria { get; set; }
        public string CodigoImpressao { get; set; }
        public Nullable<int> TipoIsencaoPisCofins { get; set; }
        public Nullable<double> ValorMaximoIsencao23 { get; set; }
        public Nullable<double> ValorMaximoIsencao4 { get; set; }
        /// <summary>
        /// These four CST codes have a second set below with the LucroPresumido suffix. Any new
        /// rate added here is likely to need its counterpart there.
        /// </summary>
        public string CstPisSaida { get; set; }
        public string CstCofinsSaida { get; set; }
        public string CstPisEntrada { get; set; }
        public string CstCofinsEntrada { get; set; }
        public Nullable<double> AliquotaPis { get; set; }
        public Nullable<double> AliquotaCofins { get; set; }
        public Nullable<double> AliquotaCofinsImportacao { get; set; }
        public Nullable<double> AliquotaImpostoImportacao { get; set; }
        /// <summary>
        /// Mirrors the CST and rate fields above for the LucroPresumido variant, one for one except
        /// the import tax rate, which has no counterpart.
        /// </summary>
        public string CstPisSaidaLucroPresumido { get; set; }
        public string CstCofinsSaidaLucroPresumido { get; set; }
        public string CstPisEntradaLucroPresumido { get; set; }
        public string CstCofinsEntradaLucroPresumido { get; set; }
        public Nullable<double> AliquotaPisLucroPresumido { get; set; }
        public Nullable<double> AliquotaCofinsLucroPresumido { get; set; }
        public Nullable<double> AliquotaCofinsImportacaoLucroPresumido { get; set; }
    }
}
