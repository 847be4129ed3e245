/*
 * Runs the level countdown and win screen. Update counts finishTime down and shows it, and once it
 * drops below zero, Win plays a sound, shows the win image and sets timeScale to 0. BootMainScene
 * restores timeScale before loading the main scene.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
    [SerializeField] AK.Wwise.Event _akPlayMenuButton;
    [SerializeField] AK.Wwise.Event _akPlayWin;
    
    public bool melderexMode = false;
    [SerializeField] string mainSceneName;
    [SerializeField] float finishTime;
    [SerializeField] TMP_Text timerText;
    private float timer = 0;

    [SerializeField] Image winImage;

    [SerializeField] private int _beerAmount;

    public void IncreaseBeerAmount(int amount)
    {
        _beerAmount += amount;
    }

    public void DrinkBeer(int amount)
    {
        // Each call searches the scene for a Car, and one must exist.
        FindFirstObjectByType<Car>().IncreaseDrunkness(amount);
    }

    public void Update()
    {
        finishTime -= Time.deltaTime;
        // F0 rounds, so 2.6 shows as 3.
        timerText.text = finishTime.ToString("F0");

        // Win stops time, so it runs once.
        if (finishTime < 0 && Time.timeScale > 0)
        {
            Win();
        }
    }

    public void BootMainScene()
    {
        // Win leaves timeScale at 0, and loading a scene does not reset it.
        Time.timeScale = 1;
        _akPlayMenuButton.Post(gameObject);
        SceneManager.LoadScene(mainSceneName);
    }

    public void Win()
    {
        _akPlayWin.Post(gameObject);
        winImage.gameObject.SetActive(true);
        Time.timeScale = 0;
    }
}
