/*
 * Adds a Delete operation to any type that can report whether it exists.
 */
namespace Renbedor.DevTools.Classes.External
{
    public interface IDeletable : IExistable
    {
        void Delete();
    }
}
