// Stands in for Spring.NET's Spring.Objects exceptions (ObjectsException, NoSuchObjectDefinitionException,
// ObjectCreationException) thrown by the container stand-in.
using System;

namespace Spring.Objects
{
    public class ObjectsException : ApplicationException
    {
        public ObjectsException(string message, Exception inner = null) : base(message, inner) { }
    }
}

namespace Spring.Objects.Factory
{
    public class NoSuchObjectDefinitionException : ObjectsException
    {
        /// <summary>
        /// The name only goes into the message; Spring.NET's exception also exposes it as
        /// ObjectName.
        /// </summary>
        public NoSuchObjectDefinitionException(string name) : base($"No object named '{name}' is defined") { }
    }

    public class ObjectCreationException : ObjectsException
    {
        public ObjectCreationException(string name, string message, Exception inner = null)
            : base($"Error creating object '{name}': {message}", inner) { }
    }
}
