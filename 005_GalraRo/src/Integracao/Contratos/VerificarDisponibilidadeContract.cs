/*
 * Request to check availability for a branch, route and expected date.
 */
using System;
using GalraRo.Core;

namespace GalraRo.Integracao.Contratos
{
    public class VerificarDisponibilidadeContract : ContractBase
    {
        public string Filial { get; set; }
        public string Rota { get; set; }
        public DateTime DataPrevisao { get; set; }
    }
}
