/*
 * Ends a level when a collider enters its trigger, acting only once. A losing zone just finishes
 * the level. A winning zone either gives a random chest reward, if the Bloop character is already
 * available, or unlocks Bloop. In every case DelayedEnd spends one energy, saves, waits, then
 * shows the notice and puts the level into the finished state. Awake chooses which scene object
 * stays: the chest if Bloop is unlocked, Cthulhu otherwise.
 */
using System.Collections;
using System.Linq;
using JetBrains.Annotations;
using UnityEngine;

public class FailZone : MonoBehaviour
{
    private const int BLOOP = 4;

    public bool IsWin;
    private bool _done;

    public GameObject Cthulhu;
    public GameObject Chest;

    private bool _bloopUnlocked;

    private void Awake()
    {
        if (!IsWin)
        {
            return;
        }
        // Read once in Awake; entering the trigger later uses this cached value.
        _bloopUnlocked = Database.Characters.First(x => x.Id == Protagonist.Bloop).IsAvailable;
        if (_bloopUnlocked)
        {
            DestroyObject(Cthulhu);
        }
        else
        {
            DestroyObject(Chest);
        }
    }

    [UsedImplicitly]
    public void OnTriggerEnter(Collider other)
    {
        if (_done)
        {
            return;
        }
        // Any collider counts, since there is no tag check, and only the first one acts.
        _done = true;
        if (IsWin)
        {
            if (_bloopUnlocked)
            {
                MedalController.Show(BonusAnimal.Chest);

                string message;
                // Integer Range excludes its upper bound, so the three rewards are about equally
                // likely; the same rule gives 2 to 4 candies, 2 or 3 balls of yarn, or 200 to 500
                // coins.
                switch (UnityEngine.Random.Range(0, 3))
                {
                    case 0:
                        Database.Data.AddCandy(UnityEngine.Random.Range(2, 5));
                        message = Local.T._("There were Candies in the chest!");
                        break;
                    case 1:
                        Database.Data.AddGuide(UnityEngine.Random.Range(2, 4));
                        message = Local.T._("There was a Ball of Yarn in the chest!");
                        break;
                    default:
                        Database.Data.AddCoins(UnityEngine.Random.Range(200, 501));
                        message = Local.T._("There were Coins in the chest!");
                        break;
                }
                DestroyObject(Chest);
                StartCoroutine(DelayedEnd(2f, message));
            }
            else
            {
                Database.GetCharacter(Protagonist.Bloop).Unlock(false);
                StartCoroutine(DelayedEnd(3f, Local.T._("The creature said that his name is Bloop. He agreed to help you")));
            }
        }
        else
        {
            StartCoroutine(DelayedEnd());
        }
    }

    IEnumerator DelayedEnd(float delay = 0f, string msg = null)
    {
        // Energy is spent and saved before any waiting, so the charge is recorded at trigger time.
        Database.Data.AddEnergy(-1);
        Shop.RefreshBar(true);
        Database.Save();
        if (delay > 0f)
        {
            yield return new WaitForSeconds(delay);
        }
        else
        {
            // With no delay it still waits until the end of the frame before finishing.
            yield return new WaitForEndOfFrame();
        }
        Immortal.Settings.MuteNonGuiSounds();
        FailNotice.Show(msg);
        Level.Main.FinishLevel();
        Level.Main.Girl.Anim.enabled = false;
        Level.Main.State = LevelState.Finished;
        AudioController.PauseCategory("Environment", 1f);
    }

    private void OnDrawGizmos()
    {
        Gizmos.DrawIcon(transform.position, "ic_sms_black_24dp");
    }
}
