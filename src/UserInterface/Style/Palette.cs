/*
 * Shared tint colours for list entries: white for normal, green for highlighted, red for
 * unavailable.
 */
using UnityEngine;

namespace DalreDex.UserInterface.Style
{
	public static class Palette
	{
		public static readonly Color ListNormalBlendColor = Color.white;
		public static readonly Color ListHighlighedBlendColor = Color.green;
		public static readonly Color ListUnavailableColor = Color.red;
	}
}
