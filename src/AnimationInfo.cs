/*
 * Holds a named set of sprite animations, where each Info is one animation with its own FPS and a
 * group of Detail tracks, and each track is a sprite array with its own frame cursor. Init must
 * run first: it builds the name-to-index lookups and works out each Info's frame delay and
 * reference cycle, and until then every lookup returns null. AddTime drives every Info's timer,
 * which steps all of that Info's tracks together. Callers read the current sprite by info name and
 * detail name. AssignSprite swaps a track's sprites at runtime and puts the track back in step
 * through the shared reference frame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class AnimationInfo
{
    public string Name;
    public Info[] Infos;

    /// <summary>
    /// Maps each Info name to its index in Infos, and with duplicate names the later entry wins. It
    /// stays null until Init runs, so GetInfo returns null before then.
    /// </summary>
    Dictionary<string, int> _infosIndexDictionary;

    public AnimationInfo()
    {
    }

    public void Init()
    {
        this._infosIndexDictionary = new Dictionary<string, int>();
        if(this.Infos != null)
        {
            for(int i = 0; i < this.Infos.Length; i++)
            {
                this._infosIndexDictionary[this.Infos[i].Name] = i;
                // Each Info must be initialised here too, or its delay stays zero and AddTimer
                // never advances its tracks.
                this.Infos[i].Init();
            }
        }
    }

    public Info GetInfo(string name)
    {
        if(this.Infos != null
            && this.Infos.Length > 0
            && this._infosIndexDictionary != null
            && this._infosIndexDictionary.ContainsKey(name))
            return this.Infos[this._infosIndexDictionary[name]];
        else
            return null;
    }

    public Sprite GetCurrentSprite(string infoName, string detailName)
    {
        var info = this.GetInfo(infoName);
        if(info != null)
        {
            return info.GetSprite(detailName);
        }
        return null;
    }

    public void AssignSprite(string infoName, string detailName, Sprite[] spriteArr)
    {
        var info = this.GetInfo(infoName);
        if(info != null)
        {
            info.SetDetailSprite(detailName, spriteArr);
        }
    }

    /// <summary>
    /// Advances every Info by the same elapsed time. fpsMultiplier scales speed, so a value of 2
    /// halves each Info's frame delay.
    /// </summary>
    public void AddTime(float deltaTime, bool loop, float fpsMultiplier = 1.0f)
    {
        foreach(var v in Infos)
        {
            v.AddTimer(deltaTime, loop, fpsMultiplier);
        }
    }

    /// <summary>
    /// True only when every Info reports all its tracks on their last frame, and also true when
    /// Infos is null or empty.
    /// </summary>
    public bool IsAnimationEnd()
    {
        bool result = true;

        if(this.Infos == null)
            return result;

        foreach(var info in Infos)
        {
            if(!info.IsAnimationEnd())
            {
                result = false;
                break;
            }
        }

        return result;
    }

    [Serializable]
    public class Info
    {
        public string Name;
        public float FPS;
        public Detail[] Details;

        Dictionary<string, int> _detailsIndexDictionary;
        /// <summary>
        /// Seconds per frame, worked out as 1/FPS. It stays zero when FPS is not positive, and then
        /// AddTimer never steps.
        /// </summary>
        float _delay;
        /// <summary>
        /// Elapsed time not yet used up by frame steps. Any remainder below one delay carries into
        /// the next call.
        /// </summary>
        float _timer;

        /// <summary>
        /// Counts steps within a cycle of _maxRefFrame frames, which is a common multiple of the
        /// track lengths. A track that is given new sprites can then be placed at the matching
        /// frame.
        /// </summary>
        int _currentRefFrame;
        int _maxRefFrame;

        public Info()
        {
        }

        public void Init()
        {
            this._detailsIndexDictionary = new Dictionary<string, int>();
            if(this.FPS > 0)
            {
                this._delay = 1f / this.FPS;
            }
            if(this.Details != null)
            {
                for(int i = 0; i < this.Details.Length; i++)
                {
                    this._detailsIndexDictionary[this.Details[i].Name] = i;
                    this.Details[i].ResetFrame();
                }
                // The reference cycle of the tracks set up before Init.
                CalcMaxRefFrame();
            }
        }

        public void AddTimer(float deltaTime, bool loop, float fpsMultiplier = 1.0f)
        {
            // A zero multiplier would divide by zero below, so it falls back to normal speed.
            if(fpsMultiplier == 0f)
                fpsMultiplier = 1f;

            var delay = this._delay / fpsMultiplier;

            this._timer += deltaTime;
            if(delay > 0f && this._timer >= delay)
            {
                // Several frames may be due in one call: with a delay of 0.1 and a timer of 0.35
                // the loop steps three times and leaves 0.05.
                while(this._timer >= delay)
                {
                    // Without looping the reference counter stops at _maxRefFrame. With looping it
                    // wraps to zero once it reaches that value.
                    if(this._currentRefFrame < this._maxRefFrame)
                        this._currentRefFrame++;

                    // All tracks step together, and each one either wraps or holds its last frame
                    // on its own, according to loop.
                    foreach(var detail in this.Details)
                    {
                        detail.NextFrame(loop);
                    }
                    this._timer -= delay;
                    if(loop && this._currentRefFrame >= this._maxRefFrame)
                        this._currentRefFrame = 0;
                }
            }
        }

        public Detail GetDetail(string name)
        {
            if(this.Details != null
                && this.Details.Length > 0
                && this._detailsIndexDictionary != null
                && this._detailsIndexDictionary.ContainsKey(name))
                return this.Details[this._detailsIndexDictionary[name]];
            else
                return null;
        }

        public Sprite GetSprite(string detailName)
        {
            var detail = this.GetDetail(detailName);
            if(detail != null)
            {
                return detail.GetCurrentSprite();
            }
            return null;
        }

        /// <summary>
        /// A track without sprites counts as ended here.
        /// </summary>
        public bool IsAnimationEnd()
        {
            bool result = true;

            if(this.Details == null)
                return result;

            foreach(var detail in this.Details)
            {
                if(!detail.IsLastFrame())
                {
                    result = false;
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Recomputes the cycle for the new length and sets the track to the current reference
        /// frame modulo its length, so it keeps step with the other tracks.
        /// </summary>
        public void SetDetailSprite(string detailName, Sprite[] spriteArr)
        {
            var detail = this.GetDetail(detailName);
            if(detail != null)
            {
                detail.Sprites = spriteArr;
                CalcMaxRefFrame();
                detail.ResetFrameByRef(this._currentRefFrame);
            }
        }

        /// <summary>
        /// Takes the product of the non-null track lengths and divides it by their shared GCD.
        /// Lengths 4 and 6 give a product of 24 and a GCD of 2, so 12. The result replaces
        /// _maxRefFrame only when it is larger, except that the value drops to zero when no track
        /// has sprites.
        /// </summary>
        void CalcMaxRefFrame()
        {
            var cTotal = 1;
            var gcd = 0;
            foreach(var detail in Details)
            {
                if(detail.Sprites != null)
                {
                    cTotal *= detail.Sprites.Length;
                    gcd = GCD(gcd, detail.Sprites.Length);
                }
            }

            if(gcd > 0)
            {
                cTotal /= gcd;
                if(this._maxRefFrame < cTotal)
                {
                    this._maxRefFrame = cTotal;
                }
            }
            else
                this._maxRefFrame = 0;
        }

        int GCD(int a, int b)
        {
            // Euclid's algorithm. GCD(0, n) returns n, which is why gcd starts at 0 in
            // CalcMaxRefFrame.
            return b == 0 ? a : GCD(b, a % b);
        }

        [Serializable]
        public class Detail
        {
            public string Name;
            public Sprite[] Sprites;

            /// <summary>
            /// Index into Sprites. ResetFrame and ResetFrameByRef set it, and NextFrame advances
            /// it.
            /// </summary>
            int _currentFrame;

            public Detail()
            {
            }

            public Sprite GetCurrentSprite()
            {
                // Returns null instead of throwing when the index is past the end of Sprites, for
                // example after Sprites is directly given a shorter array.
                if(this.Sprites != null
                    && this._currentFrame < this.Sprites.Length)
                    return this.Sprites[this._currentFrame];
                else
                    return null;
            }

            public void NextFrame(bool loop)
            {
                if(this.Sprites != null)
                {
                    this._currentFrame++;
                    if(this._currentFrame >= this.Sprites.Length)
                    {
                        // At the end, looping wraps to the first frame. Otherwise the track holds
                        // its last frame, which is the state IsLastFrame checks for.
                        this._currentFrame = loop ? 0 : this.Sprites.Length - 1;
                    }
                }
            }

            public void ResetFrame()
            {
                this._currentFrame = 0;
            }

            public bool IsLastFrame()
            {
                if(this.Sprites == null)
                    return true;

                return this._currentFrame == this.Sprites.Length - 1;
            }

            public void ResetFrameByRef(int refFrame)
            {
                if(this.Sprites != null)
                {
                    // Reference frame 7 on a 4-sprite track gives frame 3.
                    this._currentFrame = refFrame % this.Sprites.Length;
                }
            }
        }
    }
}
