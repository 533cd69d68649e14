/*
 * When the player enters this trigger, plays the guide clip at half volume and turns this object
 * 270 degrees about y over two seconds.
 */
using UnityEngine;

public class Puz0_Guide : MonoBehaviour {

	private AudioSource audioGuide;
    public AudioClip aGuide;

    void Start() 
	{
        audioGuide = GetComponent<AudioSource>();
        audioGuide.clip = aGuide;
    }
    
	void OnTriggerEnter(Collider col)
	{
		if(col.tag == "Player")
        {
            audioGuide.PlayOneShot(aGuide, 0.5f);

            iTween.RotateAdd(gameObject, iTween.Hash( "y", 270f, 
            	"time", 2f,
            	"easetype", "easeOutQuad"
            ));

        }
	}
}
