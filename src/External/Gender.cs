/*
 * Maps the two genders to fixed values: Male is 0, Female is 1.
 */
namespace Renbedor.DevTools.Classes.External
{
    public enum Gender
    {
        Male = 0,
        Female = 1,
    }
}
