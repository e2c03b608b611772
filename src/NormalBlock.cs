/*
 * A Block that keeps the base behaviour unchanged.
 */
using UnityEngine;

public class NormalBlock : Block {
}
