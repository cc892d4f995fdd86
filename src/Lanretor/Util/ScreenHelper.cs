using UnityEngine;

namespace Lanretor.Util {
	/// <summary>
	/// Pixel density of the screen, in pixels per inch. Screen.dpi is 0 when the device does not
	/// report it, and callers divide by these values, so a fallback density is used then.
	/// </summary>
	public static class ScreenHelper {
		/// <summary>
		/// Android's baseline density (mdpi); a choice, used only when the device reports none.
		/// </summary>
		const float FALLBACK_DPI = 160f;

		public static float PPI
		{
			get { return Screen.dpi > 0f ? Screen.dpi : FALLBACK_DPI; }
		}

		/// <summary>
		/// Unity reports one density for both axes, so X and Y are the same.
		/// </summary>
		public static float XDPI
		{
			get { return PPI; }
		}

		public static float YDPI
		{
			get { return PPI; }
		}
	}
}
