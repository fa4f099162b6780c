/*
 * Runs a frame-by-frame animation on an NGUI UISprite. The frames are the atlas sprites whose
 * names start with the prefix, sorted by name, and Update steps through them at FramesPerSecond
 * using real time. Each full pass counts one repeat; after _repeatCount passes the animation
 * stops, calls OnEnd, and disables the component if StopOnEndLoop was called since the last Play.
 * A repeat count of -1 loops forever. The frame list is built in Awake or Start depending on
 * ActivateOnAwake.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(UISprite))]
public class UISpriteAnimationExt : MonoBehaviour
{
    public bool ActivateOnAwake;

    [SerializeField] int _mFps = 30;

    [SerializeField] string _mPrefix = string.Empty;

    [SerializeField] int _repeatCount = 2;

    [SerializeField] bool _mSnap = true;

    List<string> _mSpriteNames = new List<string>();
    UISprite _mSprite;

    float _mDelta;
    int _mIndex;
    bool _mActive;
    private string _lastPrefix;
    private int _curRepeated;
    private bool _disableOnEnd;
    public Action OnEnd;

    public int Frames
    {
        get { return _mSpriteNames.Count; }
    }

    public int FramesPerSecond
    {
        get { return _mFps; }
        set { _mFps = value; }
    }

    public string NamePrefix
    {
        get { return _mPrefix; }

        // A new prefix is stored and the frame list rebuilt only while the component is enabled;
        // while it is disabled, the assignment is dropped.
        set
        {
            if (_mPrefix == value)
            {
                return;
            }

            if (base.enabled)
            {
                _mPrefix = value;
                RebuildSpriteList();
            }
        }
    }

    public bool IsPlaying
    {
        get { return _mActive; }
    }

    protected virtual void Start()
    {
        if (ActivateOnAwake == false)
        {
            RebuildSpriteList();
        }
    }

    protected virtual void Awake()
    {
        if (ActivateOnAwake == true)
        {
            RebuildSpriteList();
        }
    }

    protected virtual void Update()
    {
        if (_mActive == false)
        {
            return;
        }
        
        // Nothing advances with one or no frames, outside play mode, or with a non-positive fps.
        if (_mSpriteNames.Count <= 1 || !Application.isPlaying ||  _mFps <= 0)
        {
            return;
        }
            
        _mDelta += RealTime.deltaTime;
        // At 30 fps the rate is about 0.033 s. One frame advances per Update once the accumulated
        // time exceeds it, and only the excess carries over.
        float rate = 1f / _mFps;
        if (rate < _mDelta)
        {
            _mDelta = (rate > 0f) ? _mDelta - rate : 0f;
            // Past the last frame, OnEndLoop resets the index to 0. If it also stopped the
            // animation, the sprite stays on the last frame shown.
            if (++_mIndex >= _mSpriteNames.Count)
            {
                OnEndLoop();
            }

            if (_mActive)
            {
                _mSprite.spriteName = _mSpriteNames[_mIndex];
                if (_mSnap)
                {
                    _mSprite.MakePixelPerfect();
                }
            }
        }
    }

    public void RebuildSpriteList()
    {
        if (_mSprite == null)
        {
            _mSprite = GetComponent<UISprite>();
        }

        _mSpriteNames.Clear();

        if (_mSprite != null && _mSprite.atlas != null)
        {
            _lastPrefix = _mPrefix;
            var sprites = _mSprite.atlas.spriteList;
            for (int i = 0, imax = sprites.Count; i < imax; ++i)
            {
                UISpriteData sprite = sprites[i];

                // An empty prefix takes every sprite in the atlas. Names are sorted as strings, so
                // frame10 comes before frame2.
                if (string.IsNullOrEmpty(_mPrefix) || sprite.name.StartsWith(_mPrefix))
                {
                    _mSpriteNames.Add(sprite.name);
                }
            }
            
            _mSpriteNames.Sort();
        }
    }

    /// <summary>
    /// Resumes from the current frame without resetting the index, and cancels a pending
    /// StopOnEndLoop.
    /// </summary>
    public void Play()
    {
        _mActive = true;
        _disableOnEnd = false;
    }

    public void Pause()
    {
        _mActive = false;
    }
    
    /// <summary>
    /// Restarts at the first frame and shows it at once when frames exist.
    /// </summary>
    public void ResetToBeginning()
    {
        _mActive = true; 
        _mIndex = 0;

        if (_mSprite != null && _mSpriteNames.Count > 0)
        {
            _mSprite.spriteName = _mSpriteNames[_mIndex];
            if (_mSnap) _mSprite.MakePixelPerfect();
        }
    }
    
    public void StopOnEndLoop()
    {
        _disableOnEnd = true;
    }

    void OnEndLoop()
    {
        _mIndex = 0;
        _curRepeated++;
        // With _repeatCount 2 the animation stops at the end of the second pass. The counter then
        // resets, so the next Play gets two more passes.
        if (_curRepeated >= _repeatCount && _repeatCount!=-1)
        {
            _curRepeated = 0;
            _mActive = false;
            if (OnEnd != null)
            {
                OnEnd();
            }

            if (_disableOnEnd)
            {
                base.enabled = false;
            }
        }
    }

    public void SetRepeatCount(int r)
    {
        _repeatCount = r;
    }
}
