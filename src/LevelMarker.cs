/*
 * Map marker for one level. In Awake it loads the LevelDef by LevelName, shows stars for the saved
 * mode, tints Squirrels levels, and then starts a coroutine. That coroutine plays the unlock spin
 * once if needed and only then gives the animator its real mode. Clicks open the level window
 * unless the level is locked. Drag events are passed to MapGround, so the map still scrolls when a
 * swipe starts on a marker.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
 using UnityEngine.UI;
 using DG.Tweening;

public class LevelMarker : MonoBehaviour, IDragHandler, IEventSystemHandler, IEndDragHandler, IPointerClickHandler
{
    public string LevelName;
    public Animator Anim;

    public LevelDef Level;
    public GameObject Star1;
    public GameObject Star2;
    public GameObject Star3;

    public string SoundSpin = "marker_spin";
    public string SoundClick = "marker_click";

    private void Awake()
    {
        // LevelName must name a level that Database.GetLevel knows, because Level is used right
        // after.
        Level = Database.GetLevel(LevelName);
        UpdateStars();
        if(Level.Type == LevelType.Squirrels)
        {
            // On Squirrels levels, the first star sprite shows the level's tint colour.
            Star1.GetComponent<SpriteRenderer>().color = Level.Tint;
        }
        // Mode -1 holds the animator in a neutral state until Init sets the real mode.
        Anim.SetInteger("Mode", -1);
        StartCoroutine(Init());
    }

    private IEnumerator Init()
    {
        // Spin is set by LevelDef.Unlock. It is cleared and saved right after the animation
        // starts, so the spin plays only on the first map visit after unlocking.
        if (Level.Spin)
        {
            yield return new WaitForSeconds(0.5f);
            AudioController.Play(SoundSpin);
            Anim.SetBool("Spin", true);
            Level.Spin = false;
            Database.Save(true);
        }
        else
        {
            // Without a spin, waiting one frame still defers setting the mode until after Awake.
            yield return new WaitForEndOfFrame();
        }

        Anim.SetInteger("Mode", (int)Level.Mode);
    }

    private void UpdateStars()
    {
        // Locked and Unlocked both hide every star; StarN shows exactly the first N stars.
        switch (Level.Mode)
        {
            case LevelMode.Locked:
                UITools.Off(Star1);
                UITools.Off(Star2);
                UITools.Off(Star3);
                break;

            case LevelMode.Unlocked:
                UITools.Off(Star1);
                UITools.Off(Star2);
                UITools.Off(Star3);
                break;
            
            case LevelMode.Star1:
                UITools.On(Star1);
                UITools.Off(Star2);
                UITools.Off(Star3);
                break;
            
            case LevelMode.Star2:
                UITools.On(Star1);
                UITools.On(Star2);
                UITools.Off(Star3);
                break;
            
            case LevelMode.Star3:
                UITools.On(Star1);
                UITools.On(Star2);
                UITools.On(Star3);
                break;
        }
    }
    
    public void OnPointerClick(PointerEventData eventData)
    {
        // A locked marker only plays a click sound and opens nothing.
        if (Level.Mode == LevelMode.Locked)
        {
            AudioController.Play(SoundClick);
        }
        else
        {
            Map.Main.Open(LevelName);
        }
    }
    public void OnDrag(PointerEventData eventData)
    {
        MapGround.Main.OnDrag(eventData);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        MapGround.Main.OnEndDrag(eventData);
    }
}
