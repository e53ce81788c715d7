/*
 * Fixed integer ids, 1 to 17, each returned by its own method, that a .dp3x header lists on its
 * "fields" line to name the values its samples carry.
 */
namespace jp.mivalia.dp3x
{
	/// <summary>The ids of the values that a .dp3x log's header says its samples carry.</summary>
	public class FieldDef : java.lang.Object
	{
		/// <summary>
		/// convertDp3ToDp3x appends the speed, latitude and longitude ids in that order, so its
		/// header line reads "fields,1,2,3".
		/// </summary>
		public static int AF_BTGPS_SPDKMH() { return 1; }
		public static int AF_BTGPS_LAT() { return 2; }
		public static int AF_BTGPS_LON() { return 3; }
		public static int AF_CAR_ACCL_PEDAL() { return 4; }
		public static int AF_CAN_SHIFT_POS() { return 5; }
		public static int AF_CAN_ACC_GX() { return 6; }
		public static int AF_CAN_ACC_GY() { return 7; }
		public static int AF_CAN_CTRL_SPD() { return 8; }
		public static int AF_CAN_TEMPERATURE_OUTSIDE() { return 9; }
		public static int AF_CAN_TEMPERATURE_ENGINE_WATER() { return 10; }
		public static int AF_CAN_TEMPERATURE_ENGINE_OIL() { return 11; }
		public static int DF_EXTEMP() { return 12; }
		public static int DF_FUELPRES() { return 13; }
		public static int DF_OILPRES() { return 14; }
		public static int DF_TURBO() { return 15; }
		public static int DF_VOLTAGE() { return 16; }
		public static int AF_CAN_ENGINE_RPM() { return 17; }
	}
}
