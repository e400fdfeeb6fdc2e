/*
 * Counts kills and writes "Kills: N" to a text label. Awake stores the instance in static
 * Instance, which enemies call on death.
 */
using TMPro;
using UnityEngine;

public class KillCounter : MonoBehaviour
{
    public static KillCounter Instance; // Делаем Singleton

    [SerializeField] private TextMeshProUGUI killText;
    private int kills = 0;

    void Awake()
    {
        Instance = this;
    }

    public void AddKill()
    {
        kills++;
        killText.text = "Kills: " + kills.ToString();
    }
}
