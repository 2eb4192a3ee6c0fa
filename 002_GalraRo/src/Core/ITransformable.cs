namespace GalraRo.Core
{
    /// <summary>
    /// An object that Transform/TransformList can map; Transforming is true while it is being
    /// read by a transformation, so its lazy members may cache what they load.
    /// </summary>
    public interface ITransformable
    {
        bool Transforming { get; set; }
    }
}
