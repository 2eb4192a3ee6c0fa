/*
 * True only when the nullable int holds a value other than zero.
 */
namespace GalraRo.Core
{
    public class IsNotNullOrZero
    {
        public static bool _(int? v)
        {
            return !IsNullOrZero._(v);
        }
    }
}
