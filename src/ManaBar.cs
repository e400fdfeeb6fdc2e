/*
 * Sets an Image fill to current over maximum mana; 30 of 120 gives 0.25.
 */
using UnityEngine;
using UnityEngine.UI;

public class ManaBar : MonoBehaviour
{
    [Header("UI Elements")]
    public Image manaFillImage;

    public void UpdateMana(float currentMana, float maxMana)
    {
        manaFillImage.fillAmount = currentMana / maxMana;
    }
}
