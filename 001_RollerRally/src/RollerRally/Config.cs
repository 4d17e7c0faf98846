using UnityEngine;

namespace RollerRally
{
	/// <summary>
	/// Game-wide settings. A dialog uses defaultFont for its texts when it is set; otherwise the
	/// labels keep their own fonts.
	/// </summary>
	public static class Config
	{
		public static Font defaultFont;
	}
}
