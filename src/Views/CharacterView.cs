/*
 * Moves a character across isometric spots and keeps its facing and animation in step with each
 * spot. Paths are registered per CharacterPathType with AssignCharacterPath. BeginCharacterPath
 * then runs MovePath as a coroutine, which either jumps or interpolates to each
 * CharacterPathObject in turn and applies that node's size, facing and looping animation on
 * arrival. Facing is a local Euler rotation: FACE_LEFT is no rotation and FACE_RIGHT turns 180
 * degrees about Y, which mirrors the sprite.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

namespace IXNETEC.Views
{
    public class CharacterView : BaseView
    {
        public CharacterAnimator CharacterAnimator;
        public IsoObject IsoObject;

        /// <summary>
        /// Scales MovementSpeed into world units per second. With the default 100 a walk covers 25
        /// units each second whatever the segment length, because MovePath divides by the distance.
        /// </summary>
        protected const float SPEED_MULTIPLIER = 0.25f;
        protected Vector3 FACE_LEFT = Vector3.zero;
        protected Vector3 FACE_RIGHT = new Vector3(0f, 180f, 0f);
        public Dictionary<CharacterPathType, List<CharacterPathObject>> CharacterPath = new Dictionary<CharacterPathType, List<CharacterPathObject>>();

        public float MovementSpeed = 100f;
        protected Vector3 _currentFacing = Vector3.zero;

        public delegate void Callback();

        /// <summary>
        /// Rotates the iso object and, when present, the animator's background sprite, so the two
        /// stay mirrored together; _currentFacing records the last value applied.
        /// </summary>
        public virtual void AssignFacing (Vector3 facing)
        {
            IsoObject.transform.localEulerAngles = facing;
            if (CharacterAnimator.BgSprite != null)
            {
                CharacterAnimator.BgSprite.transform.localEulerAngles = facing;
            }
            _currentFacing = facing;
        }


        /// <summary>
        /// Runs when a node is reached: the iso footprint takes the node spot's size before the
        /// facing and the looped animation change.
        /// </summary>
        public virtual void AssignAnimation(CharacterPathObject characterPathObject)
        {
            IsoObject.Size = characterPathObject.IsoSpot.Size;
            AssignFacing(characterPathObject.Facing);
            CharacterAnimator.Play(characterPathObject.AnimationName, true);
        }

        public void AssignCharacterPath(CharacterPathType characterPathType, List<CharacterPathObject> CharacterPathObjectList)
        {
            // Dictionary.Add throws if the same path type is assigned twice, so each type can be
            // registered only once per view.
            CharacterPath.Add(characterPathType, CharacterPathObjectList);
        }

        public void BeginCharacterPath(CharacterPathType characterPathType, Callback callback = null)
        {
            // Throws KeyNotFoundException if this path type was never assigned.
            List<CharacterPathObject> pathList = CharacterPath[characterPathType];
            // Stops any walk still running so two coroutines never write the position at once; the
            // stopped walk's callback is never called.
            StopAllCoroutines();
            StartCoroutine(MovePath(pathList, callback));
        }

        public virtual IEnumerator MovePath(List<CharacterPathObject> pathList, Callback callback)
        {
            int index = 0;
            Vector3 prevPosition = IsoObject.Position;
            // The first node is read before the loop test, so pathList needs at least one entry.
            // Walking starts from wherever the object currently is, not from a path spot.
            CharacterPathObject node = pathList[index];

            while (index < pathList.Count)
            {
                // Teleport nodes place the object at once and wait one fixed update before moving
                // on; after the last node the callback runs in the same step.
                if(node.Teleport)
                {
                    IsoObject.Position = node.IsoSpot.Position;
                    AssignAnimation(node);

                    index++;
                    if(index < pathList.Count)
                    {
                        prevPosition = node.IsoSpot.Position;
                        node = pathList[index];
                        yield return new WaitForFixedUpdate();
                    }
                    else
                    {
                        if(callback != null)
                        {
                            callback();
                        }
                        yield break;
                    }

                }
                else
                {
                    float distance = (node.IsoSpot.Position - prevPosition).magnitude;
                    // t advances by step every fixed update. Example: MovementSpeed 100 and
                    // distance 5 give 100 × 0.25 / 5 = 5 per second; with a 0.02 fixed timestep,
                    // step is 0.1, so the segment takes about ten fixed updates.
                    float duration = MovementSpeed * SPEED_MULTIPLIER / distance;
                    float step = duration * Time.fixedDeltaTime;
                    float t = 0f;

                    // The last pass can push t past 1; Vector3.Lerp clamps t, so the object ends
                    // exactly on the spot.
                    while (t <= 1.0f)
                    {
                        t += step;
                        IsoObject.Position = Vector3.Lerp(prevPosition, node.IsoSpot.Position, t);
                        yield return new WaitForFixedUpdate();
                    }

                    // The node's animation and facing are applied only after arriving, so the
                    // previous node's animation keeps playing during the walk.
                    AssignAnimation(node);

                    index++;
                    if (index < pathList.Count)
                    {
                        prevPosition = node.IsoSpot.Position;
                        node = pathList[index];
                    }
                    else
                    {
                        if(callback != null)
                        {
                            callback();
                        }
                        yield break;
                    }
                }

            }
        }

    }
}
