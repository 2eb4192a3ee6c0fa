/*
 * E-commerce protocol status: pending 0 (the default), finished 1, failed 2.
 */
using GalraRo.Core.Enums;
using GalraRo.Data.NHibernate.Mapping.EnumMapper;

namespace GalraRo.Comum
{
    public enum StatusProtocoloIntegracaoECommerce
    {
        PENDENTE = 0,
        FINALIZADO = 1,
        FALHA = 2
    }
}
