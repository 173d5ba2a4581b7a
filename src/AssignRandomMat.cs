/*
 * At start, gives the renderer one randomly chosen material from Mat.
 */
using UnityEngine;

public class AssignRandomMat : MonoBehaviour
{
    public MeshRenderer Rend;
    public Material[] Mat;
    void Start()
    {
        Rend.material = Mat[Random.Range(0, Mat.Length)];
    }
}
