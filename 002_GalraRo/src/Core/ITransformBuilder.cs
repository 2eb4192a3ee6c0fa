namespace GalraRo.Core
{
    /// <summary>
    /// Turns the data of a domain exception into what the caller of the current context expects
    /// (set on the thread's context; see TransformIfExistsContextTransformation).
    /// </summary>
    public interface ITransformBuilder
    {
        object Transform(object source);
    }
}
