// Stand-in for the script host library's RDR2.Math.Vector3: only the members the mod calls.
namespace RDR2.Math
{
	public struct Vector3
	{
		public float X;
		public float Y;
		public float Z;

		public Vector3(float x, float y, float z)
		{
			X = x;
			Y = y;
			Z = z;
		}

		public static Vector3 Zero => new Vector3(0f, 0f, 0f);

		public float DistanceToSquared(Vector3 other)
		{
			float x = X - other.X, y = Y - other.Y, z = Z - other.Z;
			return x * x + y * y + z * z;
		}

		public static Vector3 operator +(Vector3 left, Vector3 right) => new Vector3(left.X + right.X, left.Y + right.Y, left.Z + right.Z);

		public static bool operator ==(Vector3 left, Vector3 right) => left.X == right.X && left.Y == right.Y && left.Z == right.Z;

		public static bool operator !=(Vector3 left, Vector3 right) => !(left == right);

		public override bool Equals(object obj) => obj is Vector3 other && this == other;

		public override int GetHashCode() => X.GetHashCode() ^ Y.GetHashCode() << 2 ^ Z.GetHashCode() >> 2;

		public override string ToString() => $"({X}, {Y}, {Z})";
	}
}
