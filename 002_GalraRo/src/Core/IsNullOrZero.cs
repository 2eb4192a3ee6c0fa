/*
 * True when the nullable int is null or holds exactly zero.
 */
namespace GalraRo.Core
{
    public class IsNullOrZero
    {
        public static bool _(int? v)
        {
            return (!(v.HasValue)) || (v.Value == 0);
        }
    }
}
