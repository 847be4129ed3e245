/*
 * Data asset with an action's base score, combo gain and cooldown seconds.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Style/Style Action")]
public class StyleAction : ScriptableObject
{
    public string actionName;
    public float baseScore = 100f;
    public float comboGain = 0.2f;
    public float cooldown = 0.5f;
}
