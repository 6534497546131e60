/*
 * Holds one step of a character's path: the iso spot to reach, the animation to play there, a
 * facing vector and a Teleport flag.
 */
using System;
using IXNETEC.Business;
using UnityEngine;

namespace IXNETEC.Views
{
    public class CharacterPathObject
    {
        public String AnimationName;
        public Vector3 Facing;
        public IsoSpot IsoSpot;
        public Boolean Teleport;

        public CharacterPathObject(IsoSpot isoSpot, String animationName, Vector3 facing, Boolean teleport)
        {
            this.IsoSpot = isoSpot;
            this.AnimationName = animationName;
            this.Facing = facing;
            this.Teleport = teleport;
        }

        /// <summary>
        /// Replaces the spot, animation and facing but leaves Teleport as it was set in the
        /// constructor, so a reused object keeps its first teleport value.
        /// </summary>
        public void Update(IsoSpot isoSpot, String animationName, Vector3 facing)
        {
            this.IsoSpot = isoSpot;
            this.AnimationName = animationName;
            this.Facing = facing;
        }
    }
}
