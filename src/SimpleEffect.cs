/*
 * Post-processing component that blits the camera image through Mat, and disables itself at Start
 * if image effects or Mat's shader are unsupported.
 */
using UnityEngine;

public class SimpleEffect : MonoBehaviour
{
	public Material Mat;
	private Material m_Material;

	protected Material material
	{
		get
		{
			// Creates a DontSave copy of Mat on first access and reuses it afterwards.
			return m_Material ?? (m_Material = new Material(Mat) {hideFlags = HideFlags.DontSave});
		}
	}

	protected void Start()
	{
		if (!SystemInfo.supportsImageEffects)
		{
			enabled = false;
			return;
		}

		if (!Mat || !Mat.shader.isSupported)
		{
			enabled = false;
		}
	}

	private void OnRenderImage(RenderTexture source, RenderTexture destination)
	{
		Graphics.Blit(source, destination, Mat);
	}
}
