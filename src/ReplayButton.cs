/*
 * Toggles replay recording through GameManager. The shared m_bRecording_Start flag decides whether
 * a press stops or starts recording, and the mic sprite and status label switch between black and
 * red to match.
 */
using UnityEngine;

public class ReplayButton : MonoBehaviour {

    public UILabel txtStatus;
    public static bool g_bThread = false;
    public bool isPause;

    public bool isRecording = false;

    public bool isMicrophoneEnabled = false;
    public bool isAvailable = false;

    public UISprite spriteMic;

    private float m_dwOriginTime = 1;

    public void Recording()
    {
        if (GameManager.Instance.m_bRecording_Start)
        {
            GameManager.Instance.m_bRecording_Start = false;
            spriteMic.color = Color.black;
            // NGUI colour markup: the hex code tints the text, and [-] restores the previous
            // colour.
            txtStatus.text = "[000000]REC[-]";
            
            GameManager.Instance.Replay_StopRecording();

        }
        else
        {
            GameManager.Instance.m_bRecording_Start = true;
            spriteMic.color = Color.red;
            txtStatus.text = "[ff0000]REC[-]";
            GameManager.Instance.Replay_StartRecording();
        }
    }
    

    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus) // app is paused
        {
        }
        else // app is unpaused
        {
        }
    }
    
}
