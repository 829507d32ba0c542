/*
 * Lists four shop item kinds, numbered 0 to 3 in declaration order.
 */
namespace Constants {
  public enum ShopItems {
    health,
    sunBurn,
    silverCoins,
    neighbors
  }
}
