/*
 * Shows one streak day's chest: its coin reward, a day label, and an open or closed chest picture
 * chosen from the current streak day and from whether today's daily is still available.
 */
using UnityEngine;
using UnityEngine.UI;

public class DailyChestView : MonoBehaviour
{
    public int Num;
    public TMPro.TextMeshProUGUI Coins;
    public TMPro.TextMeshProUGUI Day;
    public Image ChectOpen;
    public Image ChectClose;

    private Color _orange;

    private void Awake()
    {
        _orange = new Color(251f / 255f, 195f / 255f, 10f / 255f);
    }

    public void Refresh(int today)
    {
        // Num is 1-based, so chest 1 reads TrueTime.Rewards[0].
        Coins.text = Local.T._("{0} coins", TrueTime.Rewards[Num - 1]);

        // Chest 5 stays the highlighted chest for every streak day past 5; for example, today = 7
        // marks chest 5 as today.
        bool isToday = (today == Num) || (Num == 5 && today > 5);

        if (isToday)
        {
            Day.text = Local.T._("Today");

            Show(!TrueTime.IsDailyAvailable());

            Day.color = _orange;
            Coins.color = _orange;
        }
        else
        {
            Day.color = Color.white;
            Coins.color = Color.white;

            if (today < Num)
            {
                Show(false);
                Day.text = Local.T._("Day {0}", Num);
            }
            else
            {
                Show(true);
                Day.text = Local.T._("Day {0}", Num);
            }
        }
    }

    private void Show(bool open)
    {
        ChectOpen.enabled = open;
        ChectClose.enabled = !open;
    }
}
