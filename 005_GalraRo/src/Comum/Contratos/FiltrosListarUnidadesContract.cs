/*
 * Search filter adding a nullable AtualizadoAPartirDe date to PesquisaPadraoContract.
 */
using System;
using GalraRo.Core;

namespace GalraRo.Comum.Contratos
{
    public class FiltrosListarUnidadesContract : PesquisaPadraoContract
    {
        public DateTime? AtualizadoAPartirDe { get; set; }
    }
}
