/*
 * An Enemy subtype that adds no members and keeps every inherited behavior.
 */
using UnityEngine;

public class FlyingEnemies : Enemy {
}
