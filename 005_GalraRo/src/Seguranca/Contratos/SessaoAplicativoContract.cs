/*
 * SessaoAplicativoContract gives an application session's Oid with start and end times, either of
 * which may be null.
 */
using GalraRo.Core;
using System;

namespace GalraRo.Seguranca.Contratos
{
    public class SessaoAplicativoContract : ContractBase
    {
        public int Oid { get; set; }

        public DateTime? InicioSessao { get; set; }

        public DateTime? TerminoSessao { get; set; }
    }
}
