using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace LanraZo
{
	/// <summary>
	/// The draw colour of the UI tree. Each Push modulates the pushed colour with the current one,
	/// so a child drawn inside a half-transparent parent is half-transparent too. Current is white
	/// while the stack is empty.
	/// </summary>
	public class gxColorStack
	{
		Stack<Color> m_Colors = new Stack<Color>();

		public Color Current
		{
			get { return m_Colors.Count > 0 ? m_Colors.Peek() : Color.White; }
		}

		public void Push(Color c)
		{
			m_Colors.Push(gxColor.Multiply(Current, c));
		}

		/// <summary>
		/// Popping an empty stack does nothing.
		/// </summary>
		public void Pop()
		{
			if (m_Colors.Count > 0)
				m_Colors.Pop();
		}
	}
}
