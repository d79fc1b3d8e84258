/*
 * Calls ForcePerfect once per P key press, but only while the inspector's test flag is set.
 */
using UnityEngine;

public class PerfectButton : MonoBehaviour {

    [SerializeField] private GameManager gameManager;

    [SerializeField] private bool test;

    void Update()
    {
        if (test && Input.GetKeyDown(KeyCode.P))
        {
            gameManager.ForcePerfect();
        }
    }
}
