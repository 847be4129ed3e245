/*
 * Reacts to 2D trigger contacts according to the other object's tag. A "Hittable" object earns a
 * style action chosen by this component's side, and is then destroyed and replaced by an
 * explosion. A "Crashable" object posts the loss, crash and engine-stop sound events, freezes time
 * and shows the loss image. A "Beer" object plays a sound, adds one beer to the game manager and
 * is removed. The style meter is found once in Start, so it must already be in the scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class HitBehaviour : MonoBehaviour
{
    /// <summary>
    /// 'N' makes hittable contacts do nothing. 'L' and 'R' use styleActions[1], 'F' uses [0] and
    /// 'B' uses [2], so any other side needs at least three actions. Any other character also does
    /// nothing.
    /// </summary>
    [SerializeField] private char side = 'N';

    [SerializeField] private AK.Wwise.Event _akPlayCrash;
    [SerializeField] private AK.Wwise.Event _akStopEngine;
    [SerializeField] private AK.Wwise.Event _akPlayLoose;

    [SerializeField] private AK.Wwise.Event _akPlayBeer;

    [SerializeField] private Image LooseImage;

    StyleMeter _styleMeter;

    [SerializeField] private StyleAction[] styleActions;

    [SerializeField] private GameObject Explosion;

    void Start()
    {
        _styleMeter = FindFirstObjectByType<StyleMeter>();
    }

    public void Update()
    {

    }

    public void OnTriggerEnter2D(Collider2D other)
    {
        
        print("bomba");

        switch (other.gameObject.tag)
        {
            case "Hittable":
                {
                    switch (side)
                    {
                        case 'N':
                            break;


                        case 'L':
                            print("Hit from left");

                            // The style meter's per-action cooldown can reject this score, but the
                            // object is still destroyed.
                            _styleMeter.AddStyle(styleActions[1]);

                            Destroy(other.gameObject);
                            Instantiate(Explosion, transform.position, Quaternion.identity);
                            break;

                        case 'R':
                            print("Hit from right");

                            _styleMeter.AddStyle(styleActions[1]);

                            Destroy(other.gameObject);
                            Instantiate(Explosion, transform.position, Quaternion.identity);
                            break;

                        case 'F':
                            print("Hit front");

                            _styleMeter.AddStyle(styleActions[0]);

                            Destroy(other.gameObject);
                            Instantiate(Explosion, transform.position, Quaternion.identity);
                            break;

                        case 'B':
                            print("Hit back");

                            _styleMeter.AddStyle(styleActions[2]);

                            Destroy(other.gameObject);
                            Instantiate(Explosion, transform.position, Quaternion.identity);
                            break;
                    }
                    break;
                }

            case "Crashable":
                {
                    Destroy(other.gameObject);

                    _akPlayLoose.Post(gameObject);
                    _akPlayCrash.Post(gameObject);
                    _akStopEngine.Post(gameObject);

                    // A time scale of zero stops physics and time-scaled updates until something
                    // sets it back.
                    Time.timeScale = 0;

                    LooseImage.gameObject.SetActive(true);

                    break;
                }

            case "Beer":
                {
                    _akPlayBeer.Post(gameObject);

                    print("Beer collected");
                    // The game manager is searched for on every beer pickup, not cached.
                    FindFirstObjectByType<GameManager>().IncreaseBeerAmount(1);

                    Destroy(other.gameObject);
                    break;
                }

        }

    }


}
