/*
 * Holds a car's displayed stats and colours, and puts textures[index] on the body material's main
 * texture.
 */
using UnityEngine;

public class ViewCar : MonoBehaviour
{

	public float acceleration, topSpeed, handling, armor;
	public string gunName;
	public int gunIndex;
	public Color[] colors;

	public Material bodyMaterial;
	public Texture2D[] textures;

	public void SetTexture(int index)
	{
		bodyMaterial.mainTexture = textures[index];
	}

}
