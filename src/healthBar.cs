/*
 * Drives a Slider with hit points; the Slider clamps SetHealth values to the range set by
 * SetMaxHealth.
 */
using UnityEngine;
using UnityEngine.UI;

public class healthBar : MonoBehaviour
{
    public Slider HealthSlider;

    public void SetMaxHealth(int MaxHP)
    {
        HealthSlider.maxValue = MaxHP;
        HealthSlider.value = MaxHP;
    }

    public void SetHealth(int HP)
    {
        HealthSlider.value = HP;
    }
}
