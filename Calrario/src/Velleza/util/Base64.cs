/*
 * Declares an empty class whose only member is a parameterless constructor.
 */
namespace Velleza.Util
{
    class Base64
    {
        public Base64()
        {
        }
    }
}
