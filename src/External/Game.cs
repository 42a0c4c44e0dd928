/*
 * Static gateway to the player and to the control natives. Each member calls its native when it is
 * read, so PlayerPed and Player wrap the handle the game gives at that moment rather than a stored
 * one. Each control member takes a control group and casts the Control to its uint hash for the
 * native.
 */
using RDR2.Native;

namespace Renbedor.DevTools.Classes.External
{
    /// <summary>
    /// The player and the controls. IsControl* ask the IS_DISABLED_ natives, which report a control
    /// whether it is disabled or not; IsEnabledControl* report enabled controls only.
    /// </summary>
    public static class Game
    {
        public static Ped PlayerPed => new Ped(Function.Call<int>(Hash.PLAYER_PED_ID));

        public static Player Player => new Player(Function.Call<int>(Hash.PLAYER_ID));

        public static bool IsPauseMenuActive => Function.Call<bool>(Hash.IS_PAUSE_MENU_ACTIVE);

        /// <summary>
        /// The disable holds for the current frame only, so it must be called again on every tick
        /// for the control to stay disabled.
        /// </summary>
        public static void DisableControlThisFrame(int group, Control control) =>
            Function.Call(Hash.DISABLE_CONTROL_ACTION, group, (uint)control, false);

        public static bool IsControlPressed(int group, Control control) =>
            Function.Call<bool>(Hash.IS_DISABLED_CONTROL_PRESSED, group, (uint)control);

        public static bool IsControlJustPressed(int group, Control control) =>
            Function.Call<bool>(Hash.IS_DISABLED_CONTROL_JUST_PRESSED, group, (uint)control);

        public static bool IsControlJustReleased(int group, Control control) =>
            Function.Call<bool>(Hash.IS_DISABLED_CONTROL_JUST_RELEASED, group, (uint)control);

        public static bool IsEnabledControlPressed(int group, Control control) =>
            Function.Call<bool>(Hash.IS_CONTROL_PRESSED, group, (uint)control);

        public static bool IsEnabledControlJustPressed(int group, Control control) =>
            Function.Call<bool>(Hash.IS_CONTROL_JUST_PRESSED, group, (uint)control);

        /// <summary>
        /// Reads the control's analog value through the disabled variant, so the value still comes
        /// back while DisableControlThisFrame holds the control.
        /// </summary>
        public static float GetDisabledControlNormal(int group, Control control) =>
            Function.Call<float>(Hash.GET_DISABLED_CONTROL_NORMAL, group, (uint)control);
    }
}
