/*
 * Sets an Image fill to the stamina ratio; 50 of 200 gives 0.25.
 */
using UnityEngine;
using UnityEngine.UI;

public class StaminaBar : MonoBehaviour
{
    public Image staminaFillImage;

    public void UpdateStamina(float currentStamina, float maxStamina)
    {
        // With no image assigned, the update is skipped.
        if (staminaFillImage != null)
        {
            staminaFillImage.fillAmount = currentStamina / maxStamina;
        }
    }
}
