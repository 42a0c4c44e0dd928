/*
 * Single-method contract that lets callers ask whether an object still exists.
 */
namespace Renbedor.DevTools.Classes.External
{
    public interface IExistable
    {
        bool Exists();
    }
}
