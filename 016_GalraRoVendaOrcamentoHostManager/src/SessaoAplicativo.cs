/*
 * Holds an integer code plus optional start and end timestamps, where null means not yet set.
 */
using System;
using GalraRo.Venda.Orcamento.Host.Manager.Wcf;

namespace GalraRo.Venda.Orcamento.Host.Manager
{
    class SessaoAplicativo
    {
        public int Codigo { get; set; }
        public DateTime? InicioSessao { get; set; }
        public DateTime? TerminoSessao { get; set; }
    }
}
