using UnityEngine;

public class SpinSprite : MonoBehaviour
{
    public float Speed = 30f;

    // Update is called once per frame
    private void Update()
    {
        transform.Rotate(Vector3.forward, Time.unscaledDeltaTime*Speed);
    }
}
