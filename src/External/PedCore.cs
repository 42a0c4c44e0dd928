/*
 * Names three ped core stats, numbered implicitly as 0, 1 and 2.
 */
namespace Renbedor.DevTools.Classes.External
{
    public enum PedCore
    {
        Health,
        Stamina,
        DeadEye
    }
}
