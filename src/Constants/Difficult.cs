/*
 * Names three difficulty levels, easy, medium and hard, numbered 0 to 2.
 */
namespace Constants {
  public enum Difficult {
    easy,
    medium,
    hard
  }
}
