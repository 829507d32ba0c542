/*
 * Gives the four tower types fixed integer ids from 0 to 3.
 */
namespace Constants {
  public static class Towers {
    public const int CROSSBOW = 0;
    public const int PROTECTOR_GUN = 1;
    public const int FIREBOLT_GUN = 2;
    public const int SILVER_PULSE_GUN = 3;
  }
}
