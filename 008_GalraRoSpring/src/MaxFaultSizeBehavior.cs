/*
 * WCF endpoint behavior that only affects the client side. When it is added to a channel factory's
 * endpoint, it sets the client runtime's maximum fault size to the number of bytes given at
 * construction. ServiceContext uses 1024000.
 */
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;

namespace GalraRo.Spring
{
    public class MaxFaultSizeBehavior : IEndpointBehavior
    {
        private readonly int _size;
        public MaxFaultSizeBehavior(int size)
        {
            _size = size;
        }

        public void Validate(ServiceEndpoint endpoint)
        {
        }

        public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
        {
        }

        public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
        {
        }

        public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
        {
            clientRuntime.MaxFaultSize = _size;
        }
    }
}
