/*
 * Declares a single parameterless void method, clean, for implementers to provide.
 */
namespace Utility
{
    public interface IPooledObject
    {
        void clean();
    }
}
