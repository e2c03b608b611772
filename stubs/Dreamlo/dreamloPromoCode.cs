// Replaces the dreamlo promo-code client: only the scene lookup that the game calls.
using UnityEngine;

public class dreamloPromoCode : MonoBehaviour
{
    public static dreamloPromoCode GetSceneDreamloPromoCode()
    {
        return FindObjectOfType<dreamloPromoCode>();
    }
}
