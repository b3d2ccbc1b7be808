using UnityEngine;

using System;
using System.Collections.Generic;

public class MyTweenAlpha2 : MonoBehaviour
{
    /// <summary>
    /// Tween method.
    /// </summary>

    public enum Method
    {
        Linear,
        EaseIn,
        EaseOut,
        EaseInOut,
        BounceIn,
        BounceOut,
    }

    /// <summary>
    /// Tween style.
    /// </summary>

    public enum Style
    {
        Once,
        Loop,
        PingPong,
    }

    private Transform mTrans;

    private UIWidget mWidget;

    private UIPanel mPanel;

    /// <summary>
    /// Canvas renderer whose alpha is tweened.
    /// </summary>

    CanvasRenderer mCRenderer;

    /// <summary>
    /// Current tween instance.
    /// </summary>

    public static MyTweenAlpha2 current;

    /// <summary>
    /// Method used for interpolation.
    /// </summary>

    public Method method = Method.Linear;

    /// <summary>
    /// Playback style: once, looping or ping-pong.
    /// </summary>

    public Style style = Style.Once;

    /// <summary>
    /// Animation curve, if you want to use one.
    /// </summary>

    public AnimationCurve animationCurve = new AnimationCurve(new Keyframe(0f, 0f, 0f, 1f), new Keyframe(1f, 1f, 1f, 0f));

    /// <summary>
    /// Whether the tween will ignore the timescale when performing the tween (in cases where the timescale = 0 for example, the tween will not function).
    /// </summary>

    public bool ignoreTimeScale = true;

    /// <summary>
    /// How long will it take for the tween to complete the animation.
    /// </summary>

    public float duration = 1f;

    /// <summary>
    /// Delay the activation by the 'delay' amount.
    /// </summary>

    public float delay = 0f;

    /// <summary>
    /// Whether the EaseIn, EaseOut and EaseInOut methods use steeper curves.
    /// </summary>

    public bool steeperCurves = false;

    /// <summary>
    /// Used to group tweens together.
    /// </summary>

    public int tweenGroup = 0;

    /// <summary>
    /// Event delegates triggered when the tween finishes.
    /// </summary>

    public List<EventDelegate> onFinished = new List<EventDelegate>();

    public GameObject eventReceiver;

    public string callWhenFinished;

    /// <summary>
    /// Value of the alpha at the start of the tween.
    /// </summary>

    [Range(0f, 1f)]
    public float from = 1f;

    /// <summary>
    /// Value to what the alpha will be at the end of the tween.
    /// </summary>

    [Range(0f, 1f)]
    public float to = 1f;

    // Tween speed pre-calculated for performance
    float mAmountPerDelta = 1000f;

    // Used with delay
    bool mStarted = false;
    float mStartTime = 0f;

    // Used to detect changes of the duration
    float mDuration = 0f;

    // Used to determine the value
    float mFactor = 0f;

    public float alpha
    {
        get
        {
            if( mCRenderer != null)
            {
                return mCRenderer.GetAlpha();
            }

            return 0;
        }

        set
        {
            if ( mCRenderer != null)
            {
                mCRenderer.SetAlpha(value);
            }
        }
    }

    void Awake()
    {
        mCRenderer = GetComponent<CanvasRenderer>();
    }

    /// <summary>
    /// Start the tweening process.
    /// </summary>

    static public TweenAlpha Begin(GameObject go, float duration, float alpha)
    {
        // This begins an NGUI TweenAlpha on the object, not an instance of this class.
        TweenAlpha comp = UITweener.Begin<TweenAlpha>(go, duration);
        comp.from = comp.alpha;
        comp.to = alpha;

        // A zero or negative duration jumps straight to the end value and leaves the tween
        // disabled.
        if (duration <= 0f)
        {
            comp.Sample(1f, true);
            comp.enabled = false;
        }
        return comp;
    }

    /// <summary>
    /// Tween speed, pre-calculated.
    /// </summary>

    public float amountPerDelta
    {
        get
        {
            if (mDuration != duration)
            {
                mDuration = duration;
                // Rate in factor units per second: a duration of 0.5 gives 2. The cached duration
                // lets edits to duration take effect on the next read.
                mAmountPerDelta = Mathf.Abs((duration > 0f) ? 1f / duration : 1000f);
            }
            return mAmountPerDelta;
        }
    }

    /// <summary>
    /// Tween factor, 0-1 range.
    /// </summary>

    public float tweenFactor
    {
        get
        {
            return mFactor;
        }

        set
        {
            mFactor = Mathf.Clamp01(value);
        }
    }

    /// <summary>
    /// Direction that the tween is currently playing in.
    /// </summary>

    public AnimationOrTween.Direction direction
    {
        get
        {
            // The sign of the rate is the only record of direction.
            return mAmountPerDelta < 0f ? AnimationOrTween.Direction.Reverse : AnimationOrTween.Direction.Forward;
        }
    }

    void Start()
    {
        // Samples once at Start so the first frame already shows the start value instead of
        // waiting a frame.
        Update();
    }

    /// <summary>
    /// Update the tweening factor and sample the alpha.
    /// </summary>

    void Update()
    {
        // RealTime keeps the tween running when Time.timeScale is 0.
        float delta = ignoreTimeScale ? RealTime.deltaTime : Time.deltaTime;
        float time = ignoreTimeScale ? RealTime.time : Time.time;

        if (!mStarted)
        {
            mStarted = true;
            // The delay is measured from the first Update after enabling; OnDisable clears
            // mStarted so re-enabling waits again.
            mStartTime = time + delay;
        }

        if (time < mStartTime) return;

        // Advance the sampling factor
        mFactor += amountPerDelta * delta;

        // Loop style simply resets the play factor after it exceeds 1.
        if (style == Style.Loop)
        {
            if (mFactor > 1f)
            {
                // Keeps the fraction: a factor of 1.3 becomes 0.3.
                mFactor -= Mathf.Floor(mFactor);
            }
        }
        else if (style == Style.PingPong)
        {
            // Ping-pong style reverses the direction
            if (mFactor > 1f)
            {
                // Reflects the overshoot: 1.2 becomes 0.8, then the direction flips.
                mFactor = 1f - (mFactor - Mathf.Floor(mFactor));
                mAmountPerDelta = -mAmountPerDelta;
            }
            else if (mFactor < 0f)
            {
                // Reflects below zero: -0.2 becomes 0.2.
                mFactor = -mFactor;
                mFactor -= Mathf.Floor(mFactor);
                mAmountPerDelta = -mAmountPerDelta;
            }
        }

        // If the factor goes out of range and this is a one-time tweening operation, disable the script
        if ((style == Style.Once) && (mFactor > 1f || mFactor < 0f))
        {
            mFactor = Mathf.Clamp01(mFactor);
            Sample(mFactor, true);
            
            // Finish handlers can read current to see which tween ended; it is cleared afterward.
            current = this;

            EventDelegate.Execute(onFinished);
            
            if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
            {
                eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
            }

            current = null;

            // Disable this script unless something (like onFinished delegate) has changed it
            if ( (mFactor == 1f && mAmountPerDelta > 0f) || (mFactor == 0f && mAmountPerDelta < 0f) )
                enabled = false;
        }
        else Sample(mFactor, false);
    }

    /// <summary>
    /// Reset the start time when the tween is disabled.
    /// </summary>

    void OnDisable()
    { 
        mStarted = false; 
    }

    /// <summary>
    /// Perform the actual interpolation. Exposed in case the factor needs to be calculated manually.
    /// </summary>

    public void Sample(float factor, bool isFinished)
    {
        // Calculate the sampling value
        float val = Mathf.Clamp01(factor);

        if (method == Method.EaseIn)
        {
            val = 1f - Mathf.Sin(0.5f * Mathf.PI * (1f - val));
            if (steeperCurves) val *= val;
        }
        else if (method == Method.EaseOut)
        {
            val = Mathf.Sin(0.5f * Mathf.PI * val);

            if (steeperCurves)
            {
                val = 1f - val;
                val = 1f - val * val;
            }
        }
        else if (method == Method.EaseInOut)
        {
            const float pi2 = Mathf.PI * 2f;
            // Subtracting a full sine period keeps the endpoints at 0 and 1 while easing both
            // ends; 0.5 maps to 0.5.
            val = val - Mathf.Sin(val * pi2) / pi2;

            if (steeperCurves)
            {
                // Steeper variant: remaps to -1..1, applies a quadratic ease-out on the magnitude,
                // then maps back to 0..1.
                val = val * 2f - 1f;
                float sign = Mathf.Sign(val);
                val = 1f - Mathf.Abs(val);
                val = 1f - val * val;
                val = sign * val * 0.5f + 0.5f;
            }
        }
        else if (method == Method.BounceIn)
        {
            val = BounceLogic(val);
        }
        else if (method == Method.BounceOut)
        {
            val = 1f - BounceLogic(1f - val);
        }

        // Apply the sampled value
        if (animationCurve != null)
        {
            this.alpha = Mathf.Lerp(from, to, animationCurve.Evaluate(val));
        }
        else
        {
            this.alpha = Mathf.Lerp(from, to, val);
        }
    }

    float BounceLogic(float val)
    {
        // Four parabolic segments that meet at 1/2.75, 2/2.75 and 2.5/2.75, each peaking at a
        // higher value that approaches 1.
        if (val < 0.363636f) // 0.363636 = (1/ 2.75)
        {
            val = 7.5625f * val * val;
        }
        else if (val < 0.727272f) // 0.727272 = (2 / 2.75)
        {
            val = 7.5625f * (val -= 0.545454f) * val + 0.75f; // 0.545454f = (1.5 / 2.75) 
        }
        else if (val < 0.90909f) // 0.90909 = (2.5 / 2.75) 
        {
            val = 7.5625f * (val -= 0.818181f) * val + 0.9375f; // 0.818181 = (2.25 / 2.75) 
        }
        else
        {
            val = 7.5625f * (val -= 0.9545454f) * val + 0.984375f; // 0.9545454 = (2.625 / 2.75) 
        }
        return val;
    }

    ////////////////////////////////////////////////////
    // Starting and stopping the tween
    ////////////////////////////////////////////////////

    /// <summary>
    /// Begin playback in the specified direction.
    /// </summary>
    [Obsolete("Use PlayForward() instead")]
    public void Play() { Play(true); }

    /// <summary>
    /// Play the tween forward.
    /// </summary>

    public void PlayForward() { Play(true); }

    /// <summary>
    /// Play the tween in reverse.
    /// </summary>

    public void PlayReverse() { Play(false); }

    /// <summary>
    /// Begin playback.
    /// </summary>

    public void Play(bool forward)
    {
        mAmountPerDelta = Mathf.Abs(amountPerDelta);
        // The direction is stored only as the sign of the rate.
        if (!forward) mAmountPerDelta = -mAmountPerDelta;
        enabled = true;
        Update();
    }

    /// <summary>
    /// Reset the tweening factor and start or end values.
    /// </summary>

    public void Reset()
    {
        mStarted = false;
        // Rewinds to the end it starts from for the current direction and shows that value
        // immediately.
        mFactor = (mAmountPerDelta < 0f) ? 1f : 0f;
        Sample(mFactor, false);
    }

    /// <summary>
    /// Toggle the tween direction.
    /// </summary>

    public void Toggle()
    {
        // Once the tween has moved from 0, toggling reverses the current direction; at 0 it always
        // plays forward.
        if (mFactor > 0f)
        {
            mAmountPerDelta = -amountPerDelta;
        }
        else
        {
            mAmountPerDelta = Mathf.Abs(amountPerDelta);
        }
        enabled = true;
    }
}
