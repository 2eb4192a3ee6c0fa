/*
 * Adds no members to PesquisaPadraoContract; the only change is the Serializable attribute.
 */
using System;
using GalraRo.Core;

namespace GalraRo.Comum.Contratos
{
    [Serializable]
    public class PesquisaPadraoWMSContract : PesquisaPadraoContract
    {
    }
}
