/*
 * Pops a hit circle into view on request: it hides itself on start, and BringCircleIn reactivates
 * it, snaps it to half scale, then tweens it to full scale over half a second.
 */
using UnityEngine;
using System.Collections;

public class Puz0_HitCircle : MonoBehaviour
{
    Transform hitCircle;
    IRageSpline rageHitCircle;

    void Awake()
    {
        hitCircle = gameObject.transform;
        rageHitCircle = hitCircle.GetComponent(typeof(RageSpline)) as IRageSpline;
        
    }

    
    
    void Start ()
    {
        hitCircle.gameObject.SetActive(false);

    }

    public void BringCircleIn()
    {
        hitCircle.gameObject.SetActive(true);
        // Started by name, so StopCoroutine with the same string can cancel it.
        StartCoroutine("iBringCircleIn");
    }

    public IEnumerator iBringCircleIn()
    {
        iTween.ScaleTo(hitCircle.gameObject, iTween.Hash("scale", new Vector3(0.5f, 0.5f, 0.5f), "time", 0f));
        yield return new WaitForSeconds(0.1f);
        iTween.ScaleTo(hitCircle.gameObject, iTween.Hash("scale", new Vector3(1f, 1f, 1f), "time", 0.5f));
    }


    void SetRageOutline (float outlineWidth){
        rageHitCircle.SetOutlineWidth(outlineWidth);
        rageHitCircle.RefreshMesh(false, false, false);
    }

    public static Vector4 hexColor(float r, float g, float b, float a)
    {
        // Converts 0–255 channel values to 0–1; for example 51 becomes 0.2.
        return new Vector4(r / 255.0f, g / 255.0f, b / 255.0f, a / 255.0f);
    }
}
