/*
 * Plays an NGUI sprite as a flipbook whose frames are the atlas sprites whose names start with the
 * prefix, sorted by name. Start builds that frame list and shows the first frame. Update then
 * waits out a start delay and steps one frame at a time at mFPS: forward, backward, or back and
 * forth. It pauses for mLoopDelay after each pass, stops after mPlayCount passes, and can
 * deactivate its own object when it stops.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(UISprite))]
public class MySpriteAnimation : MonoBehaviour
{
    public float mDelay;

    public float mLoopDelay;

    public bool isPingPong;

    public bool isReverse;

    public bool isStartReset;

    public bool isAutoHide;

    /// <summary>
    /// Time accumulated toward the next frame.
    /// </summary>
    float mDelta;

    /// <summary>
    /// mDelayTmp counts up toward mDelayTime, which is mDelay after Reset and mLoopDelay after each
    /// pass; no frame advances until it is reached.
    /// </summary>
    float mDelayTmp;

    float mDelayTime;

    int mIndex;

    /// <summary>
    /// Passes finished since the last Reset.
    /// </summary>
    int mCount;



    #region Animation Setting
    public int mFPS = 30;

    public string mPrefix = string.Empty;

    /// <summary>
    /// Zero means the animation repeats without end.
    /// </summary>
    public int mPlayCount = 1;
    #endregion Animation Setting



    bool mActive = true;

    List<string> mSpriteNames = new List<string>();



    public UISprite mSprite;



    void OnEnable()
    {
        if (isStartReset)
            Reset();
    }



    public int frames { get { return mSpriteNames.Count; } }

    public int framesPerSecond { get { return mFPS; } set { mFPS = value; } }

    public string namePrefix
    {
        get { return mPrefix; }

        set
        {
            if (mPrefix != value)
            {
                mPrefix = value;
                // Changing the prefix reloads the frames at once and pulls the index back inside
                // the new list.
                RebuildSpriteList();
                if (mIndex >= mSpriteNames.Count)
                    mIndex = mSpriteNames.Count - 1;
            }
        }
    }

    public bool isPlaying { get { return mActive; } }

    public UISprite TargetSprite
    {
        get { return mSprite; }
        set { mSprite = value; }
    }



    void Start()
    {
        RebuildSpriteList();

        // Must come after RebuildSpriteList, because Reset reads the frame list to show the first
        // frame.
        Reset();
    }

    void Update()
    {
        mDelayTmp += Time.deltaTime;
        if (mDelayTmp < mDelayTime)
            return;

        if (mActive && mSpriteNames.Count > 1 && Application.isPlaying && mFPS > 0f)
        {
            mDelta += Time.deltaTime;

            float rate = 1f / mFPS;

            // At most one frame advances per Update, and the leftover time carries over. For
            // example, at 30 fps the rate is about 0.033 s, so 0.05 s accumulated leaves about
            // 0.017 s.
            if (rate < mDelta)
            {
                mDelta = (rate > 0f) ? mDelta - rate : 0f;

                if (!isReverse)
                {
                    if (++mIndex >= mSpriteNames.Count)
                    {
                        // With mPlayCount 2, the first pass leaves mCount at 1 and keeps playing;
                        // the second pass makes it 2 and stops.
                        mActive = (++mCount < mPlayCount || mPlayCount == 0);

                        if (isPingPong)
                        {
                            isReverse = true;
                            // The index returns to the frame just shown, so at the turn the last
                            // frame is shown for a second step.
                            mIndex = mSpriteNames.Count - 1;
                        }
                        else
                        {
                            mIndex = 0;
                        }

                        mDelayTmp = 0.0f;
                        mDelayTime = mLoopDelay;
                    }
                }
                else
                {
                    // Uses < 0 so frame 0 is shown before the wrap.
                    if (--mIndex < 0)
                    {
                        mActive = (++mCount < mPlayCount || mPlayCount == 0);

                        if (isPingPong)
                        {
                            isReverse = false;
                            mIndex = 0;
                        }
                        else
                        {
                            mIndex = mSpriteNames.Count - 1;
                        }

                        mDelayTmp = 0.0f;
                        mDelayTime = mLoopDelay;
                    }
                }

                if (mActive)
                {
                    mSprite.spriteName = mSpriteNames[mIndex];
                    mSprite.MakePixelPerfect();
                }
                else if (isAutoHide)
                {
                    // Once stopped, the sprite keeps the frame it showed before; with isAutoHide
                    // set, the object is deactivated instead.
                    gameObject.SetActive(false);
                }
            }
        }
    }

    void RebuildSpriteList()
    {
        if (mSprite == null)
            mSprite = GetComponent<UISprite>();

        mSpriteNames.Clear();

        if (mSprite != null && mSprite.atlas != null)
        {
            List<UISpriteData> _sprites = mSprite.atlas.spriteList;

            for (int i = 0, imax = _sprites.Count; i < imax; ++i)
            {
                UISpriteData _sprite = _sprites[i];

                // An empty prefix takes every sprite in the atlas.
                if (String.IsNullOrEmpty(mPrefix) || _sprite.name.StartsWith(mPrefix))
                {
                    mSpriteNames.Add(_sprite.name);
                }
            }

            // Frame order comes only from this string sort, so a name like frame10 sorts before
            // frame2.
            mSpriteNames.Sort();
        }
    }

    public void Reset()
    {
        mActive = true;

        mDelayTmp = 0.0f;
        mDelayTime = mDelay;

        mCount = 0;

        if (!isReverse)
        {
            mIndex = 0;
        }
        else
        {
            // Reverse playback starts from the last frame.
            mIndex = mSpriteNames.Count - 1;
        }

        if (mSprite != null && mSpriteNames.Count > 0)
        {
            mSprite.spriteName = mSpriteNames[mIndex];
            mSprite.MakePixelPerfect();
        }
    }
}
