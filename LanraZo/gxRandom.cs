/*
 * Extends System.Random with inclusive integer ranges, half-open float ranges, dice, and random
 * points, vectors, unit directions and colors built from those ranges.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace LanraZo
{
	public class gxRandom : System.Random
	{
		public gxRandom()
		{
		}
		public gxRandom(int Seed)
			:
			base(Seed) { }

		public int RandomInt()
		{
			return Next();
		}
		public int RandomInt(int max)
		{
			// The upper bound is inclusive because Next excludes its argument: a max of 6 calls
			// Next(7) and yields 0 to 6.
			if (max == 0)
				return 0;

			return Next(max + 1);
		}
		public int RandomInt(int min, int max)
		{
			if (min == max)
				return min;

			// For min 1 and max 4 this is 1 + Next(4), giving 1 through 4; a min that exceeds max
			// by two or more passes a negative bound, and Next throws.
			return min + Next(max - min + 1);
		}
		public float RandomFloat()
		{
			return (float)NextDouble();
		}
		public float RandomFloat(float max)
		{
			if (max == 0.0f)
				return 0.0f;

			return (float)NextDouble() * max;
		}
		public float RandomFloat(float min, float max)
		{
			if (min == max)
				return min;

			// The result lies in [min, max), since NextDouble is always below 1.
			return min + (float)NextDouble() * (max - min);
		}
		public float RandomRadian()
		{
			return RandomFloat(0, MathHelper.TwoPi);
		}
		public double RandomDouble()
		{
			return NextDouble();
		}
		public double RandomDouble(double max)
		{
			if (max == 0)
				return 0;

			return NextDouble() * max;
		}
		private double RandomDouble(double min, double max)
		{
			if (min == max)
				return min;

			return min + NextDouble() * (max - min);
		}

		#region Dice Rolls

		public int Roll4SidedDice()
		{
			return RandomInt(1, 4);
		}
		public int Roll6SidedDice()
		{
			return RandomInt(1, 6);
		}
		public int Roll8SidedDice()
		{
			return RandomInt(1, 8);
		}
		public int Roll10SidedDice()
		{
			return RandomInt(1, 10);
		}
		public int Roll20SidedDice()
		{
			return RandomInt(1, 20);
		}
		public int RollPercentChance()
		{
			// Both ends are included, so this yields 101 values, 0 through 100.
			return RandomInt(100);
		}
		public bool FlipCoin()
		{
			// RandomInt(1) is Next(2), so true and false each come from one of two outcomes.
			if (RandomInt(1) == 0)
				return true;
			else
				return false;
		}

		#endregion

		#region Point

		public Point RandomPoint()
		{
			return new Point(RandomInt(0, 1620), RandomInt(0, 720));
		}

		public Point RandomPoint(Point min, Point max)
		{
			return new Point(
				RandomInt(min.X, max.X),
				RandomInt(min.Y, max.Y));
		}

		#endregion

		#region Vector2

		public Vector2 RandomVector2()
		{
			// Maps each component from [0, 1) to [-1, 1): a draw of 0.25 becomes 0.25 * 2 - 1 =
			// -0.5.
			return new Vector2(RandomFloat(), RandomFloat()) * 2.0f - Vector2.One;
		}

		public Vector2 RandomVector2(Vector2 min, Vector2 max)
		{
			return new Vector2(
				RandomFloat(min.X, max.X),
				RandomFloat(min.Y, max.Y));
		}

		#endregion

		#region Vector3

		public Vector3 RandomVector3()
		{
			return new Vector3(RandomFloat(), RandomFloat(), RandomFloat()) * 2.0f - Vector3.One;
		}

		public Vector3 RandomVector3(Vector3 min, Vector3 max)
		{
			return new Vector3(
				RandomFloat(min.X, max.X),
				RandomFloat(min.Y, max.Y),
				RandomFloat(min.Z, max.Z));
		}

		#endregion

		#region Vector4

		public Vector4 RandomVector4()
		{
			return new Vector4(RandomFloat(), RandomFloat(), RandomFloat(), RandomFloat()) * 2.0f - Vector4.One;
		}
		public Vector4 RandomVector4(Vector4 min, Vector4 max)
		{
			return new Vector4(
				RandomFloat(min.X, max.X),
				RandomFloat(min.Y, max.Y),
				RandomFloat(min.Z, max.Z),
				RandomFloat(min.W, max.W));
		}

		#endregion

		#region Normal

		public Vector3 RandomNormal()
		{
			float a = RandomFloat(MathHelper.TwoPi);
			float b = RandomFloat(MathHelper.TwoPi);
			float c = RandomFloat(MathHelper.TwoPi);
			// Rotating the unit Z axis by three random angles, each in [0, 2π), gives a vector of
			// length one.
			return Vector3.TransformNormal(Vector3.UnitZ, Matrix.CreateFromYawPitchRoll(a, b, c));
		}
		public Vector2 RandomNormalVector2()
		{
			float a = RandomFloat(MathHelper.TwoPi);
			// A roll about Z turns unit Y within the XY plane, so X and Y alone form a unit
			// vector.
			Vector3 v = Vector3.TransformNormal(Vector3.UnitY, Matrix.CreateFromYawPitchRoll(0, 0, a));
			return new Vector2(v.X, v.Y);
		}

		#endregion

		#region Color

		public Color RandomColor()
		{
			// Each channel is drawn in [0, 1) before conversion to Color.
			return new Color(RandomVector4(Vector4.Zero, Vector4.One));
		}
		public Color RandomColor(Color min, Color max)
		{
			return new Color(
				(byte)RandomInt(min.R, max.R),
				(byte)RandomInt(min.G, max.G),
				(byte)RandomInt(min.B, max.B),
				(byte)RandomInt(min.A, max.A));
		}

		#endregion
	}
}
