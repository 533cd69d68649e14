/*
 * On start, fires the LookUp trigger on the player's Animator.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Puz0_Promo : MonoBehaviour
{
    private Animator anim;
    public Transform player;
    
    void Start ()
    {
        anim = player.GetComponent<Animator>();
        anim.SetTrigger("LookUp");
    }
}
