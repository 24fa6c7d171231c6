/*
 * Forces a 1280 by 720 windowed screen as the object loads.
 */
using UnityEngine;

public class ForceRes : MonoBehaviour
{
    void Awake()
    {
        Screen.SetResolution(1280, 720, false);
    }
}
