/*
 * Plays a reveal: the container grows from 5% scale to 80% and then full size, and the trillion
 * sprite pops from 80% to full. A callback then fades in the glow and uses Invoke timers to enable
 * both character animators and show the confirm button. Update spins the glow every frame.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace IXNETEC.Views
{
    public class TrillionairePanelView : BasePanelView
    {
        public GameObject Container;
        public GameObject TrillionSprite;
        public ImageAnimator MaleAnimator;
        public ImageAnimator FemaleAnimator;
        public Image Glow;
        public Button ConfirmButton;

        public void Init()
        {
            Glow.canvasRenderer.SetAlpha(0.01f);
            // The confirm button stays hidden until ShowConfirmButton runs, so the panel can't be
            // closed before then.
            ConfirmButton.gameObject.SetActive(false);
            Container.transform.localScale = Vector3.one * 0.05f;
            TrillionSprite.transform.localScale = Vector3.one * 0.8f;
            Sequence seq = DOTween.Sequence();
            seq.AppendInterval(0.1f);
            seq.Append(Container.transform.DOScale(0.8f, 0.3f).SetEase(Ease.OutBack, 5f));
            seq.Append(Container.transform.DOScale(1.0f, 0.3f).SetEase(Ease.OutBack, 2f));
            seq.AppendInterval(0.2f);
            seq.Append(TrillionSprite.transform.DOScale(1f, 0.3f).SetEase(Ease.OutBack, 12f));
            // The sequence reaches this callback after 0.1+0.3+0.3+0.2+0.3 = 1.2 s, so the
            // animators start about 2.5 s and the button appears about 4.5 s after Init.
            seq.AppendCallback(()=>
            {
                Glow.CrossFadeAlpha(1.0f, 0.6f, true);
                Invoke("EnableAnimator", 1.3f);
                Invoke("ShowConfirmButton", 3.3f);
            });
            seq.Play();
            UpdateTranslateText();
        }

        public void EnableAnimator()
        {
            this.MaleAnimator.enabled = true;
            this.FemaleAnimator.enabled = true;
        }

        public void ShowConfirmButton()
        {
            this.ConfirmButton.gameObject.SetActive(true);
        }

        public void Update()
        {
            // The glow turns one degree per frame, so its speed depends on frame rate: 60 fps
            // gives 60 degrees per second.
            this.Glow.transform.localEulerAngles = new Vector3(0, 0, this.Glow.transform.localEulerAngles.z - 1);
        }

        public void OnConfirmButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            this.Close();
        }
    }
}
