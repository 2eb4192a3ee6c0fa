/*
 * One Duplicata entry: number, amount as a double, due date and description. The document type
 * name is flattened from the nested TipoDocumento.Nome path.
 */
using GalraRo.Core;
using System;
using GalraRo.Core.Reflection;

namespace GalraRo.Financeiro.Comum.Contratos.AutorizacaoContasPagar
{
    public class DuplicataContract : ContractBase
    {
        public string Numero { get; set; }

        public double Valor { get; set; }

        public DateTime DataVencimento { get; set; }

        public string Descricao { get; set; }
        [Map("TipoDocumento.Nome")]
        public string TipoDocumento { get; set; }
    }
}
