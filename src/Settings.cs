/*
 * Each frame, copies the toggle's value into the game manager's mode flag and sets the matching
 * Wwise state: on when checked, off otherwise.
 */
using UnityEngine;
using AK.Wwise;
using UnityEngine.UIElements;

public class Settings : MonoBehaviour
{
    [SerializeField] private State _akMelderexModeOn;
    [SerializeField] private State _akMelderexModeOff;

    [SerializeField] private Toggle melderexModeToggle;

    // Update is called once per frame
    void Update()
    {
        FindFirstObjectByType<GameManager>().melderexMode = melderexModeToggle.value;

        if (melderexModeToggle.value == true)
        {
            _akMelderexModeOn.SetValue();
        }
        else 
        {
            _akMelderexModeOff.SetValue();
        }
        
    }
}
