/*
 * Fades a UI element's CanvasRenderer alpha back and forth continuously. Start sets the alpha to
 * m_dwFromAlpha and starts the ping-pong coroutine, which from the next frame on drives the alpha
 * between 0 and 1 from game time alone.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MyTween : MonoBehaviour
{
    CanvasRenderer cg;

    [Range(0, 1)]
    public float m_dwToAlpha = 0.0f;

    [Range(0, 1)]
    public float m_dwFromAlpha = 1.0f;

    public float m_dwDuration = 3.0f;
    
    void Start()
    {
        cg = gameObject.GetComponent<CanvasRenderer>();

        setVisibility(m_dwToAlpha);
    }

    void Update()
    {
    }

    IEnumerator alphaFade(float alpha)
    {
        float start = Time.time;

        while (cg.GetAlpha() != alpha )
        {
            float elapsed = Time.time - start;
            float normalisedTime = Mathf.Clamp(elapsed / m_dwDuration * Time.deltaTime, 0.0f, 1.0f);

            float testa = Mathf.Lerp(cg.GetAlpha(), alpha, normalisedTime);

            Debug.LogError(testa + "  " + normalisedTime);

            cg.SetAlpha(Mathf.Lerp(cg.GetAlpha(), alpha, normalisedTime));

            yield return 0;
        }

        yield return true;
    }

    IEnumerator pingpongAlpha(float alpha1)
    {
        while (true)
        {
            // The alpha follows Time.time rather than the time since start, with smoothstep easing
            // at each end. For example, with a 3 second duration, times 1.5 and 4.5 both give 0.5.
            float lerp = Mathf.PingPong(Time.time, m_dwDuration) / m_dwDuration;
            float alpha = Mathf.Lerp(0.0F, 1.0F, Mathf.SmoothStep(0.0F, 1.0F, lerp));

            cg.SetAlpha(alpha);

            yield return 0;
        }
    }

    private void setVisibility(float alpha = 0)
    {
        cg.SetAlpha(m_dwFromAlpha);

        StartCoroutine("pingpongAlpha", alpha);
    }
}
