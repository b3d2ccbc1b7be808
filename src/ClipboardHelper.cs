/*
 * Writes text to the Android system clipboard through Java calls on the Unity player's current
 * activity; reading the property always returns an empty string.
 */
using UnityEngine;

// Android Clipboard 헬퍼. 문자열 복사 기능을 지원한다.
public class ClipboardHelper
{
    // 기본 레퍼런스.
    static AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
    static AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

    public static string clipBoard
    {
        get { return string.Empty; }

        // 클립보드에 출력.
        set
        {
            // The static references are created when the class is first used; these checks rebuild
            // them before each write if they are null.
            if( unityPlayer == null )
            {
                unityPlayer = new AndroidJavaClass( "com.unity3d.player.UnityPlayer" );
            }
            if( currentActivity == null )
            {
                currentActivity = unityPlayer.GetStatic<AndroidJavaObject>( "currentActivity" );
            }
            // 현재 액티비티의 스레드로부터 실행된다.
            currentActivity.Call( "runOnUiThread", new AndroidJavaRunnable( () =>
            {
                // 우선 플랫폼의 클립보드 매니저를 불러온다.
                AndroidJavaObject clipBoardManager = currentActivity.Call<AndroidJavaObject>( "getSystemService", "clipboard" );

                // 새로운 ClipData 오브젝트를 생성한다. newPlainText는 텍스트로만 지원한다.
                AndroidJavaClass clsData = new AndroidJavaClass( "android.content.ClipData" );
                // "simple text" is the clip's label, and the assigned value is its content.
                AndroidJavaObject data = clsData.CallStatic<AndroidJavaObject>( "newPlainText", "simple text", value );

                // 클립보드 매니저로 데이터를 보낸다.
                clipBoardManager.Call( "setPrimaryClip", data );
            } ) );
        }
    }
}
