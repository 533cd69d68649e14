/*
 * Scrolls a material's texture offset by uvAnimationRate per second, and the offset keeps
 * accumulating even while the renderer is disabled.
 */
using UnityEngine;

public class Waves_anim : MonoBehaviour {
	public int materialIndex = 0;
	public Vector2 uvAnimationRate = new Vector2( 0.0f, 0.1f );
	public string textureName = "_MainTex";
	Vector2 uvOffset = Vector2.zero; 
	// Update is called once per frame
	void LateUpdate() 
	{ 
		uvOffset += ( uvAnimationRate * Time.deltaTime ); 
		if( GetComponent<Renderer>().enabled ) 
		{
			GetComponent<Renderer>().materials[ materialIndex ].SetTextureOffset( textureName, uvOffset ); 
		} 
	} 
}
