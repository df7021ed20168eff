using System;

namespace Fixture
{
	/// <summary>A shape in a café.</summary>
	public class Shape
	{
		/// <summary>The largest size.</summary>
		public const int Max = 10;

		int m_size;

		/// <summary>Makes an empty shape.</summary>
		public Shape()
		{
		}

		/// <summary>The shape's name.</summary>
		public string Name { get; set; }

		/// <summary>Grows the shape.</summary>
		/// <param name="by">how much to grow</param>
		/// <returns>the new size</returns>
		/// <exception cref="ArgumentException">when by is negative</exception>
		public int Grow(int by)
		{
			return m_size += by;
		}

		/// <summary>Grows a counter instead.</summary>
		public void Grow(ref int counter)
		{
			++counter;
		}

		/// <summary>A part of a shape.</summary>
		public class Part
		{
		}
	}

	internal class Secret
	{
	}
}
