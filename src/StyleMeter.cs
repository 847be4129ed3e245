using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine;


public class StyleMeter : MonoBehaviour
{
    [Header("Style")]
    public float styleScore = 0f;
    public float comboMultiplier = 1f;

    [Header("Decay")]
    public float comboDecayRate = 0.6f;
    public float minCombo = 1f;
    public float maxCombo = 8f;

    [SerializeField] private Image Perto;

    private Dictionary<StyleAction, float> _lastUseTime = new();
    public StyleAction LastAction { get; private set; }

    // Evento que a UI vai ouvir
    public System.Action<float, float> OnStyleChanged;

    void Update()
    {
        // Combo vai caindo ao longo do tempo
        comboMultiplier = Mathf.Max(minCombo, comboMultiplier - comboDecayRate * Time.deltaTime);

        if (styleScore > 20000f)
        {
            Perto.gameObject.SetActive(true);
        }


        // Notifica a UI
        OnStyleChanged?.Invoke(styleScore, comboMultiplier);
    }

    public void AddStyle(StyleAction action)
    {
        // Cooldown check
        if (_lastUseTime.TryGetValue(action, out float lastTime))
        {
            // Cooldown is tracked per StyleAction asset. A rejected call does not restart the
            // timer.
            if (Time.time - lastTime < action.cooldown)
                return; // ainda no cooldown
        }

        _lastUseTime[action] = Time.time;
        LastAction = action;

        // Adiciona pontuação multiplicada pelo combo atual
        float scoreToAdd = action.baseScore * comboMultiplier * Mathf.Clamp(Object.FindFirstObjectByType<Car>().Drunkness, 1f, 100f);
        styleScore += scoreToAdd;

        // Aumenta o combo (com teto)
        comboMultiplier = Mathf.Min(maxCombo, comboMultiplier + action.comboGain);

        // Notifica a UI
        OnStyleChanged?.Invoke(styleScore, comboMultiplier);
    }

    public void ResetStyle()
    {
        comboMultiplier = 1f;
    }
}
