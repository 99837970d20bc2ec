/*
 * Global switches for smoke, lights, trails and nav lines, all on at start.
 */
namespace GO
{
	public static class Settings
	{
		public static bool vehicleSmoke = true;
		public static bool dynamicLights = true;
		public static bool vehicleTrails = true;
		public static bool showNavLines = true;
	}
}
