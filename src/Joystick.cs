using UnityEngine;
using System.Collections.Generic;

public class Boundary
{
    public Vector2 min = Vector2.zero;
    public Vector2 max = Vector2.zero;
}

[RequireComponent(typeof(GUITexture))]
public class Joystick : MonoBehaviour
{
    public Vector2 deadZone = Vector2.zero;
    public bool touchPad, fadeGUI;
    public bool normalize;
    public int tapCount = -1;
    
    private int lastFingerId = -1;
    private Rect touchZone;
    private float tapTimeWindow;
	    private Vector2 fingerDownPos;
    private Boundary guiBoundary = new Boundary();
    
    private float firstDeltaTime;
    private GUITexture gui;
    private Rect defaultRect;
    private Vector2 guiTouchOffset;
    private Vector2 guiCenter;
    private static List<Joystick> joysticks;
    private static bool enumeratedJoysticks;
    private static string joysticksTag = "Joystick";
    private static float tapTimeDelta = 0.3f; //Time allowed between taps
    
    
    public Vector2 position
    {
        get;
        private set;
    }

    public bool isFingerDown
    {
        get { return (lastFingerId != -1); }
    }
    
    // Used in the case of a secondary joystick
    public int latchedFinger
    {
        set
        {
            // if another joystick has latched this finger, then we must release it
            if (lastFingerId == value)
            {
                Restart();
            }
        }
    }
    
    void Reset()
    {
        try
        {
            gameObject.tag = joysticksTag;
        }
        catch (System.Exception)
        {
            Debug.LogError(string.Format("The '{0}' tag has not yet been defined in the Tag Manager.", joysticksTag));
    	    throw;
        }
    }
    
    // Initialization
    void Awake()
    {
        gui = GetComponent<GUITexture>();

        // force the texture to load (changing it will reset the pixelInset)
        if (gui.texture == null)
        {
            Debug.LogError("Joystick object requires a valid texture!");
            gameObject.active = false;
            return;
        }

        if (!enumeratedJoysticks)
        {
            try
            {
                GameObject[] joysticksGo = GameObject.FindGameObjectsWithTag(joysticksTag);
                joysticks = new List<Joystick>(joysticksGo.Length);
                foreach (GameObject go in joysticksGo)
                {
                    Joystick joystick = go.GetComponent<Joystick>();
                    if (joystick == null)
                    {
                        throw new System.NullReferenceException("Joystick gameObject found without a suitable Joystick component.");
                    }
                    joysticks.Add(joystick);
                }
                enumeratedJoysticks = true;
            }
            catch (System.Exception e)
            {
                Debug.LogError("Error collecting Joystick objects: " + e.Message);
                throw;
            }
        }

        defaultRect = gui.pixelInset;
        defaultRect.x += transform.position.x*Screen.width;
        defaultRect.y += transform.position.y*Screen.height;
        
        transform.position = new Vector3(0, 0, transform.position.z); // can't store off-screen positions - GUITexture's default to dead center!

        if (touchPad)
        {
            touchZone = defaultRect;
        }
        else
        {
            guiTouchOffset.x = defaultRect.width*0.5f; //precalc the pixel offset to convert gui screen coords to joystick -1..1 vector
            guiTouchOffset.y = defaultRect.height*0.5f;
                
            guiCenter.x = defaultRect.x + guiTouchOffset.x; //precalc the pixel location of the center of the on-screen joystick control for quicker updates
            guiCenter.y = defaultRect.y + guiTouchOffset.y;
            
            guiBoundary.min.x = defaultRect.x - guiTouchOffset.x; //precalc the min and max x & y pixels the joystick can be at
            guiBoundary.max.x = defaultRect.x + guiTouchOffset.x;
            guiBoundary.min.y = defaultRect.y - guiTouchOffset.y;
            guiBoundary.max.y = defaultRect.y + guiTouchOffset.y;
        }
    }

    
    void OnDestroy()
    {
        enumeratedJoysticks = false;
    }
    
    public void Enable()
    {
        enabled = true;
    }
    
    public void Disable()
    {
        enabled = false;
    }
    
    public void Restart()
    {
        gui.pixelInset = defaultRect;
        lastFingerId = -1;     // signals that the Joystick vector should be set to zero at the next update

        position = Vector2.zero;
        fingerDownPos = Vector2.zero;

        if (touchPad && fadeGUI)
        {
            gui.color = new Color(gui.color.r, gui.color.g, gui.color.b, 0.025f);
        }
    }
    
    void Update()
    {
        int fingerCount = Input.touchCount;

        if (tapTimeWindow > 0)
        {
            tapTimeWindow -= Time.deltaTime;
        }
        else
        {
            tapCount = 0;
        }

        if (fingerCount == 0)
        {
            Restart();
        }
        else
        {
            for(int i = 0; i < fingerCount; i++)
            {
                Touch touch = Input.GetTouch(i);
                Vector2 guiPos = touch.position - guiTouchOffset;

                bool shouldLatch = false;

                if (touchPad && touchZone.Contains(touch.position))
                {
                    shouldLatch = true;
                }
                else if (gui.HitTest(touch.position)) 
                {
                    shouldLatch = true;
                }

                // Latch finger if this is a new touch
                if (shouldLatch && (lastFingerId == -1 || lastFingerId != touch.fingerId)) //if we haven't latched a finger or this is a different finger than the one latched, update our latch information
                {
                    if (touchPad)
                    {
                        if (fadeGUI)
                        {
                            gui.color = new Color(gui.color.r, gui.color.g, gui.color.b, 0.15f);
                        }
                        
                        lastFingerId = touch.fingerId;
                        fingerDownPos = touch.position;
                    }

                    lastFingerId = touch.fingerId;

                    if (tapTimeWindow > 0)
                    {
                        tapCount++;
                    }
                    else
                    {
                        tapCount = 1;
                        tapTimeWindow = tapTimeDelta;
                    }

                    foreach ( Joystick j in joysticks )
                    {
                        if ( j == this )
                            continue;

                        j.latchedFinger = touch.fingerId;
                    }

                }

                if ( lastFingerId == touch.fingerId )
                {
                    // Override the tap count with what the iPhone SDK reports if it is greater 
                    // This is a workaround, since the iPhone SDK does not currently track taps
                    // for multiple touches
                    if (touch.tapCount > tapCount)
                    {
                        tapCount = touch.tapCount;
                    }

                    if (touchPad)
                    {					
                        //compute the delta since we touched down on the touchpad for this finger
                        position = new Vector2(
                            Mathf.Clamp((touch.position.x - fingerDownPos.x)/(touchZone.width/2), -1, 1)
                            , Mathf.Clamp((touch.position.y - fingerDownPos.y)/(touchZone.height/2), -1, 1));
                    }
                    else
                    {
                        Rect r = gui.pixelInset;
                        r.x = Mathf.Clamp(guiPos.x, guiBoundary.min.x, guiBoundary.max.x);
                        r.y = Mathf.Clamp(guiPos.y, guiBoundary.min.y, guiBoundary.max.y);
                        gui.pixelInset = r;
                    }

                    if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
                    {
                        Restart();
                    }
                }
            }
        }

        if (!touchPad)
        {
            position = new Vector2(
                ((gui.pixelInset.x + guiTouchOffset.x) - guiCenter.x) / guiTouchOffset.x,
                ((gui.pixelInset.y + guiTouchOffset.y) - guiCenter.y) / guiTouchOffset.y);
        }

        // Compensate for the Dead Zone
        float absoluteX = Mathf.Abs(position.x);
        float absoluteY = Mathf.Abs(position.y);

        if (absoluteX < deadZone.x)
        {
            // Report the joystick as being at the center if it is within the dead zone
            position = new Vector2(0, position.y);
        }
        else if (normalize)
        {
            //rescale the output after taking the dead zone into account
            position = new Vector2(Mathf.Sign(position.x) * (absoluteX - deadZone.x) / (1 - deadZone.x), position.y);
        }

        if (absoluteY < deadZone.y)
        {
            // Report the joystick as being at the center if it is within the dead zone
            position = new Vector2(position.x, 0);
        }
        else if (normalize)
        {
            //rescale the output after taking the dead zone into account
            position = new Vector2(position.x, Mathf.Sign(position.y) * (absoluteY - deadZone.y) / (1 - deadZone.y));
        }
    }
    
}
