/*
 * Holds the level number that a menu relic stands for.
 */
using UnityEngine;

public class Puz_menu_relic : MonoBehaviour
{

    public int relic_no;
}
