/*
 * Search filter for product stock at one branch, optionally limited to items updated since a date
 * and to chosen availabilities.
 */
using System;
using System.Collections.Generic;
using GalraRo.Comum.Contratos;
using GalraRo.Core;

namespace GalraRo.Integracao.Contratos
{
    public class FiltroProdutoEstoqueIntegracaoContract : PesquisaPadraoContract
    {
        public int OidFilial { get; set; }
        public DateTime? AtualizadoAPartirDe { get; set; }
        public IList<int> Disponibilidades { get; set; }
    }
}
