/*
 * Full-screen police cutscene that picks one background at random, lowers the music and types out
 * a two-part message, then closes itself. Init must receive an NpcText whose translated text
 * contains a [BREAK] separator. AnimateDialog types each part at 40 characters per second and
 * restores the saved music volume just before Close.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using IXNETEC.Services;
using IXNETEC.Business;

namespace IXNETEC.Views
{
    public class PoliceOverlayView : BasePanelView
    {
        public List<GameObject> ScreenList;
        public Text IntroText;
        public Text ResultText;
        public NpcText NpcText { get; set; }

        private float _originalMusicVolume;

        public void Init(NpcText npcText)
        {
            NpcText = npcText;

            IntroText.text = string.Empty;
            ResultText.text = string.Empty;

            // Ordering by a random key picks one screen; screens are then shown by matching name.
            GameObject background  = ScreenList.OrderBy(x => UnityEngine.Random.value).First();

            foreach (GameObject screen in ScreenList)
            {
                screen.SetActive(screen.name == background.name);
            }

            _originalMusicVolume = SoundManager.MusicVolume;

            // Muted music stays at 0, and any audible level drops to 0.01 until the dialog ends.
            if (SoundManager.MusicVolume > 0)
            {
                SoundManager.MusicVolume = 0.01f;
            }

            StopAllCoroutines();
            StartCoroutine(AnimateDialog());
        }

        private IEnumerator AnimateDialog()
        {
            while (true)
            {
                string[] lineBreak = new string[] { "[BREAK]" };
                string msg = UserService.GetTranslatedMessage(NpcText.Text);
                string[] dialog = msg.Replace("[NEW_LINE]", "\n").Split(lineBreak, StringSplitOptions.None);
                float duration1 = dialog[0].Length / 40f;
                // Reading index 1 needs at least one [BREAK]; an 80-character part types in 2
                // seconds.
                float duration2 = dialog[1].Length / 40f;

                yield return new WaitForSeconds(0.5f);

                //show intro text
                IntroText.DOText(dialog[0], duration1).SetEase(Ease.Linear);

                yield return new WaitForSeconds(duration1 + 2f);

                //slide up intro text
                ResultText.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,-IntroText.preferredHeight);

                //show result text
                ResultText.DOText(dialog[1], duration2).SetEase(Ease.Linear);

                yield return new WaitForSeconds(duration2 + 3f);

                //return to normal volume rate
                SoundManager.MusicVolume = _originalMusicVolume;

                //auto close
                Close(true);

                // The loop runs once; break ends the coroutine after closing.
                break;
            }
        }
    }
}
