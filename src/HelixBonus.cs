/*
 * Pickup touched by the ball's trigger. Crystal adds one unit of custom currency when that
 * singleton exists, Immortal forwards to HelixGame, and either way the pickup is destroyed.
 */
using UnityEngine;

public class HelixBonus : MonoBehaviour
{
    public HelixBonus_Type bonusType;

    public void Take()
    {
        switch (bonusType)
        {
            case HelixBonus_Type.Crystal:
                if (Pet.CustomCurrencyData.Instance)
                {
                    Pet.CustomCurrencyData.Instance.AddCustomCurrency(1, true);
                }
                break;

            case HelixBonus_Type.Immortal:
                HelixGame.Instance.TakeBonus_Immortal();
                break;
        }

        Destroy(gameObject);
    }
}
