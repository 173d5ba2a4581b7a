/*
 * Shows the coin count on Tristar levels and hides itself on any other level type. Init counts the
 * coin collectables in the scene as Total, and AddCoin increments Current. Each Refresh rewrites
 * the text, then plays the shine animation and completion sound once Current equals a non-zero
 * Total.
 */
using System.Linq;
using JetBrains.Annotations;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CoinCounter : MonoBehaviour
{
    public TextMeshProUGUI Counter;
    public Image Shine;

    public int Current;
    public int Total;

    public string SoundCoinsDone = "coins_done";

    [UsedImplicitlyAttribute]
    private void Awake()
    {
        Shine.gameObject.Off();
    }

    public void Init()
    {
        Shine.gameObject.Off();
        var level = Semaphore.LastLevel();
        if (level.Type != LevelType.Tristar)
        {
            gameObject.Off();
            return;
        }
        Total = FindObjectsOfType<Collectable>().Count(x => x.Kind == CollectableType.Coin);
        Refresh();
    }

    public void AddCoin()
    {
        Current++;
        Refresh();
    }

    public bool IsAllGathered()
    {
        return Current == Total;
    }

    private void Refresh()
    {
        // Star2 runs show the current count over the total, padded to three digits, such as 007 /
        // 120; other modes show only the current count.
        Counter.text = Semaphore.LastRunMode == LevelRunMode.Star2
            ? string.Format("{0:D3} / {1:D3}", Current, Total)
            : string.Format("{0:D3}", Current);
        // Requiring Total above zero keeps a level without coins from counting as complete on 0 ==
        // 0.
        if (Total > 0 && IsAllGathered())
        {
            Shine.gameObject.On();
            Shine.GetComponent<Animation>().Play();
            AudioController.Play(SoundCoinsDone);
        }
    }
}
