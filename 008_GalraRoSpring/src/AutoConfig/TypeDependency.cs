/*
 * Tells a dependency given by reference apart from one given by value.
 */
namespace GalraRo.Spring.AutoConfig
{
    public enum TypeDependency { PropertyRef, PropertyValue }
}
