using UnityEngine;

// The help video player: keeps its state; 0 is stopped.
public class helpPlayer : MonoBehaviour
{
    public int iPlayerState = 0;

    public void SetPlayerState(int iState)
    {
        iPlayerState = iState;
        if (0 == iState) {
            globals.bVideoPrepared = false;
        }
    }
}
