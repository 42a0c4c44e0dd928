/*
 * Declares a single font value, Unk0, fixed at zero.
 */
namespace Renbedor.DevTools.Classes.External
{
    public enum Font
    {
        Unk0 = 0
    }
}
