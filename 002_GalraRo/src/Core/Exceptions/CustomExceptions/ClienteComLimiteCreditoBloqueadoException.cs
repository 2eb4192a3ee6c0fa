/*
 * Domain-layer exception that always carries one fixed message about a customer whose credit-limit
 * type is blocked.
 */
namespace GalraRo.Core.Exceptions.CustomExceptions
{
    public class ClienteComLimiteCreditoBloqueadoException : DomainLayerException
    {
        public ClienteComLimiteCreditoBloqueadoException()
            : base("Cliente com tipo de limite de crédito bloqueado!")
        {
        }
    }
}
