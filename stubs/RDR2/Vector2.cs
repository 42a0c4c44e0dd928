// Stand-in for the script host library's RDR2.Math.Vector2: only the members the mod calls.
namespace RDR2.Math
{
	public struct Vector2
	{
		public float X;
		public float Y;

		public Vector2(float x, float y)
		{
			X = x;
			Y = y;
		}

		public static Vector2 operator *(Vector2 value, float scale) => new Vector2(value.X * scale, value.Y * scale);

		public override string ToString() => $"({X}, {Y})";
	}
}
