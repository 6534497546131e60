/*
 * Plays the cutscene for gaining a trader. Init dims the music, shows the trader as a small dark
 * silhouette behind a closed door and starts a walk-up then knocking loop. A tap on the door stops
 * that loop and runs the entry sequence: door frames, a spinning glow, the trader recoloured to
 * full colour and a white flash. The sequence then opens the trader collection and either a
 * learning reward popup for a duplicate or the new-trader panel, restores the music and closes.
 * _openDoor ties the two coroutines together.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using IXNETEC;
using IXNETEC.Business;
using IXNETEC.Models;
using Melsatra;

using DG.Tweening;

namespace IXNETEC.Views
{
    public class EarnTraderOverlayView : BasePanelView
    {
        public GameObject OverlayContainer;
        public Image Black;
        public GameObject Door1;
        public GameObject Door2;
        public GameObject Door3;
        public GameObject Bubble;
        public Image Glow;
        public Image White;
        public RawImage TraderSprite;

        private Trader _trader;
        /// <summary>
        /// Learning granted for a duplicate trader. A value above zero switches the ending from the
        /// new-trader panel to the currency popup.
        /// </summary>
        private int _duplicateLearning = 0;
        /// <summary>
        /// Cleared by Init and set once by OnDoorTap. It ends the knock loop and blocks a second
        /// tap from restarting the entry sequence.
        /// </summary>
        private bool _openDoor = false;
        /// <summary>
        /// Music volume saved at Init and written back just before the overlay closes.
        /// </summary>
        private float _originalMusicVolume = 0f;

        public void Init(Trader trader, int duplicateLearning)
        {
            _trader = trader;
            _duplicateLearning = duplicateLearning;

            ViewManager.CharacterListView.ShowRenderTrader(trader.TraderId, trader.Body, "StandStill", Vector3.zero);

            _openDoor = false;

            _originalMusicVolume = SoundManager.MusicVolume;

            // Only lowers volume that is already audible, so muted music stays muted. The saved
            // value is restored at the end of PlayEnterAnimation.
            if (SoundManager.MusicVolume > 0f)
            {
                SoundManager.MusicVolume = 0.01f;
            }
            
            Black.gameObject.SetActive(true);
            OverlayContainer.SetActive(true);
            TraderSprite.color = Color.black;
            TraderSprite.canvasRenderer.SetAlpha(0.5f);
            
            TraderSprite.transform.localScale = Vector3.one * 0.4f;

            Bubble.SetActive(false);

            Door1.SetActive(true);
            Door2.SetActive(false);
            Door3.SetActive(false);

            Glow.gameObject.SetActive(false);
            White.gameObject.SetActive(false);

            // Stops any sequence left over from an earlier run before the new one starts.
            StopAllCoroutines();

            StartCoroutine(PlayKnockAnimation());

            UpdateTranslateText();
        }

        /// <summary>
        /// The silhouette grows from 0.4 to 0.6, 0.8 and 1.0 scale at 0.3-second steps after a
        /// 0.5-second delay, then waits a second before knocking.
        /// </summary>
        private IEnumerator PlayKnockAnimation()
        {
            yield return new WaitForSeconds(0.5f);

            ViewManager.EnableGraphicRaycaster(true);

            SoundManager.Play("sfx_hire_trader_footsteps");
            TraderSprite.transform.localScale = Vector3.one * 0.6f;

            yield return new WaitForSeconds(0.3f);

            TraderSprite.transform.localScale = Vector3.one * 0.8f;

            yield return new WaitForSeconds(0.3f);

            TraderSprite.transform.localScale = Vector3.one;
            
            yield return new WaitForSeconds(1f);
            
            // Each knock cycle pulses the bubble between 0.8 and 1.0 scale over 1.3 seconds, then
            // pauses 3 seconds if the door is still closed, and repeats until a tap ends it.
            while(!_openDoor)
            {
                SoundManager.Play("sfx_hire_trader_knocking");
                Bubble.SetActive(true);
                Bubble.transform.localScale = Vector3.one * 0.8f;
                
                yield return new WaitForSeconds(0.2f);

                Bubble.transform.localScale = Vector3.one;

                yield return new WaitForSeconds(0.2f);

                Bubble.transform.localScale = Vector3.one * 0.8f;

                yield return new WaitForSeconds(0.2f);
                
                Bubble.transform.localScale = Vector3.one;

                yield return new WaitForSeconds(0.2f);
                
                Bubble.transform.localScale = Vector3.one * 0.8f;

                yield return new WaitForSeconds(0.5f);

                Bubble.SetActive(false);

                if (!_openDoor)
                {
                    yield return new WaitForSeconds(3f);
                }
            }
        }

        /// <summary>
        /// The door frames switch at 0.1-second steps, and the glow fades in and grows to 1.8 scale
        /// over a second. The trader pops to 1.3 scale and fades from half-alpha black to full
        /// white. A white overlay then fades in over the screen before the result panels open.
        /// </summary>
        private IEnumerator PlayEnterAnimation()
        {
            SoundManager.Play("sfx_acquire_new_trader");
            Bubble.SetActive(false);

            Door1.SetActive(false);
            Door2.SetActive(true);

            yield return new WaitForSeconds(0.1f);

            Door2.SetActive(false);
            Door3.SetActive(true);

            yield return new WaitForSeconds(0.1f);
            
            Door3.SetActive(false);

            Glow.gameObject.SetActive(true);
            Glow.canvasRenderer.SetAlpha(0.01f);

            Glow.CrossFadeAlpha(1f, 1f, true);
            Glow.transform.DOScale(Vector3.one * 1.8f, 1f);

            yield return new WaitForSeconds(0.6f);

            TraderSprite.transform.localScale = Vector3.one * 1.3f;

            yield return new WaitForSeconds(0.3f);
            
            TraderSprite.CrossFadeAlpha(1f, 1f, true);
            TraderSprite.DOColor(Color.white, 1f);

            yield return new WaitForSeconds(2f);

            White.color = Color.white;
            White.gameObject.SetActive(true);
            White.canvasRenderer.SetAlpha(0.01f);

            White.CrossFadeAlpha(1f, 1f, true);

            yield return new WaitForSeconds(1.2f);

            ViewManager.TraderCollectionPanelView.Show();
            ViewManager.TraderCollectionPanelView.Init(_trader.TraderId);

            // A duplicate trader shows the learning reward under DuplicatedTrader. Otherwise the
            // new-trader panel opens with closeWithDetail true, so it may go on to the detail
            // panel.
            if (_duplicateLearning > 0)
            {
                ViewManager.EarnCurrencyPanelView.Show();
                ViewManager.EarnCurrencyPanelView.Init("Learning", _duplicateLearning, EarnType.DuplicatedTrader);
            }
            else
            {
                ViewManager.EarnTraderPanelView.Show();
                ViewManager.EarnTraderPanelView.Init(_trader, true);
            }

            // The overlay contents are hidden under the white layer, and that layer then fades to
            // black and transparent over 0.3 seconds, exposing the panels opened above.
            Black.gameObject.SetActive(false);
            OverlayContainer.SetActive(false);
            White.DOColor(Color.black, 0.3f).SetEase(Ease.Linear);
            White.CrossFadeAlpha(0f, 0.3f, true);

            yield return new WaitForSeconds(0.3f);

            SoundManager.MusicVolume = _originalMusicVolume;

            Close();
        }

        public void Update()
        {
            // The glow turns by 1 degree per frame, and only while it is active, which is from the
            // door opening until Close.
            if (Glow.gameObject.activeSelf)
            {
                Glow.transform.localEulerAngles = new Vector3(0f, 0f, Glow.transform.localEulerAngles.z - 1f);
            }
        }

        public void OnDoorTap()
        {
            // Repeated taps are ignored once the door is open, so the entry sequence runs once.
            if (!_openDoor)
            {
                _openDoor = true;

                StopAllCoroutines();

                StartCoroutine(PlayEnterAnimation());
            }
        }
    }
}
