using DG.Tweening;
using UnityEngine;

namespace IXNETEC.Views
{
    /// <summary>
    /// An effect object and the sequence that plays it (EffectManager).
    /// </summary>
    public class SequenceObject : MonoBehaviour
    {
        public Sequence Sequence { get; set; }

        /// <summary>
        /// Stops the sequence where it is; what it would still do, its end included, is dropped.
        /// </summary>
        public void ClearSequence()
        {
            if (Sequence != null)
            {
                Sequence.Kill();
                Sequence = null;
            }
        }
    }
}
