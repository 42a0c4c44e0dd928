/*
 * Static helpers for drawing on screen through game natives: text, rectangles and textures, plus a
 * pixel-to-screen-unit conversion. LoadTxd asks the game to stream a texture dictionary and waits
 * until it reports loaded or a timeout passes.
 */
using Renbedor.DevTools.Classes.Util;
using RDR2;
using RDR2.Math;
using RDR2.Native;
using System;
using System.Threading.Tasks;

namespace Renbedor.DevTools.Classes
{
    public static class UiHelper
    {

        /// <summary>
        /// Width-to-height ratio used by CorrectAspectRatio.
        /// </summary>
        public static float ResolutionRatio { get; set; } = 16.0f / 9;

        /// <summary>
        /// Maps pixel coordinates on a 1080-pixel-tall reference screen of ResolutionRatio onto
        /// 0–1000 on both axes. At 16:9 the width is 1920, so (960, 540) becomes (500, 500).
        /// </summary>
        public static void CorrectAspectRatio(ref float x, ref float y)
        {
            var corrRatio = 1080f * ResolutionRatio;
            x = (x / corrRatio) * 1000;
            y = (y / 1080) * 1000;
        }

        public static readonly Color White = Color.FromArgb(255, 255, 255, 255);

        public static void DrawText(string text, float x, float y, float scale, Color color, bool center = false, bool dropShadow = false)
        {
            // The text-style natives are called before the draw call so the text is drawn with
            // this scale, centring, colour and shadow.
            Function.Call(Hash.SET_TEXT_SCALE, scale, scale);
            if (dropShadow)
                Function.Call(Hash.SET_TEXT_DROP_SHADOW, 0.001f, 0, 0, 120);
            Function.Call(Hash.SET_TEXT_CENTRE, center);
            Function.Call(Hash.SET_TEXT_COLOR, (int)color.R, (int)color.G, (int)color.B, (int)color.A);
            // The string returned by this native is what the next call draws at x, y.
            var str = Function.Call<string>((Hash)0xFA925AC00EB830B9, 10, "LITERAL_STRING", text);
            Function.Call((Hash)0xD79334A4BB99BAD1, str, x, y);
        }

        public static void DrawRect(Vector2 pos, Vector2 dim, Color color)
        {
            Function.Call(Hash.DRAW_RECT, pos.X, pos.Y, dim.X, dim.Y, color.R, color.G, color.B, color.A);
        }

        public static async Task<bool> LoadTxd(string txd, int timeout = 3000)
        {
            // Requests the dictionary, then polls its loaded state. A zero or negative timeout
            // still returns true if the dictionary is already loaded.
            Function.Call((Hash)0xC1BA29DF5631B0F8, txd, false);
            DateTime timeoutTime = DateTime.UtcNow + TimeSpan.FromMilliseconds(timeout);
            while (!Function.Call<bool>(Hash.HAS_STREAMED_TEXTURE_DICT_LOADED, txd))
            {
                // With the default 3000, the method returns false once more than three seconds
                // have passed without the dictionary loading.
                if (DateTime.UtcNow > timeoutTime)
                    return false;
            }
            return true;
        }

        public static void DrawTexture(string txd, string tex, Vector2 pos, Vector2 dimensions, float rotation = 0f, Color color = null)
        {
            // A null colour falls back to opaque white.
            color = color == null ? White : color;
            Function.Call((Hash)0xC9884ECADE94CB34, txd, tex, pos.X, pos.Y, dimensions.X, dimensions.Y, rotation, color.R, color.G, color.B, color.A, false);
        }
    }
}
