// Stands in for Spring.NET's Spring.Context interfaces (IApplicationContext, IMessageSource).
using Spring.Objects.Factory;

namespace Spring.Context
{
    public interface IMessageSource
    {
        string GetMessage(string name);
    }

    public interface IApplicationContext : IListableObjectFactory, IMessageSource
    {
    }
}
