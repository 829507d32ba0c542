/*
 * Lists four purchasable items, numbered 0 to 3 in declaration order.
 */
namespace Constants {
  public enum PurchasableItem {
    LuckyStars,
    BoxOfStars,
    GalaxyOfStars,
    SecondIsland
  }
}
