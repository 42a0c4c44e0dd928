/*
 * Contract for a drawable screen element with an on/off switch, colour, 2D position and centring
 * flag, plus two draw calls that each take an offset.
 */
using Renbedor.DevTools.Classes.Util;
using RDR2.Math;

namespace Renbedor.DevTools.Classes.External
{
    public interface IElement
    {
        bool Enabled { get; set; }
        Color Color { get; set; }
        Vector2 Position { get; set; }
        bool Centered { get; set; }

        void Draw(Vector2 offset);
        void ScaledDraw(Vector2 offset);
    }
}
