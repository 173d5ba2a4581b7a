/*
 * Turns the object each frame so its forward axis points from the main camera toward it. It then
 * sets its roll to a fixed angle chosen once in Awake, giving a billboard with varied rotation.
 */
using UnityEngine;

public class PseudoParticle : MonoBehaviour
{
    public bool RandomAngle = true;

    Camera _cam;
    float _angle;

    void Awake()
    {
        _cam = Camera.main;
        if (RandomAngle)
        {
            // With RandomAngle off, the roll stays 0.
            _angle = Random.Range(0f, 360f);
        }
    }

	// Update is called once per frame
	void Update ()
	{
	    Vector3 toCam = transform.position - _cam.transform.position;
        transform.rotation = Quaternion.LookRotation(toCam);

        Vector3 angle = transform.localRotation.eulerAngles;
        transform.localRotation = Quaternion.Euler(angle.x, angle.y, _angle);
	}
}
