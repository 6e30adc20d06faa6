/*
 * Holds the color that tints one racer's name in ranking lists.
 */
using UnityEngine;



public class RacerColor : MonoBehaviour
{
    public Color colorIdentity;
    
}
