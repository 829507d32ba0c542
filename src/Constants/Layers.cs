/*
 * Holds fixed Unity layer numbers 8 to 15 for soldiers, enemies, background, path, GUI and similar
 * groups.
 */
namespace Constants {
  public static class Layers {
    public const int SOLDIERS = 8;
    public const int ENEMIES = 9;
    public const int BACKGROUND = 10;
    public const int PATH = 11;
    public const int DEAD_ENEMIES = 12;
    public const int FLYING_ENEMIES = 13;
    public const int LOADING_SCREEN = 14;
    public const int GUI_LAYER = 15;
  }
}
