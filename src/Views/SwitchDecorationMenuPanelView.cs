/*
 * Lists each user decoration of one decoration type as a SwitchDecorationElementView row, ordered
 * by catalog sequence, under a title made of "Switch" plus the translated type. Init destroys rows
 * left from an earlier opening, builds new ones and starts a coroutine that refreshes every row's
 * buy-button background each 0.2 seconds. Close clears the rows' subscriptions before the base
 * panel closes.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using IXNETEC.Business;
using UnityEngine;
using UnityEngine.UI;

namespace IXNETEC.Views
{
    public class SwitchDecorationMenuPanelView : BasePanelView
    {
        public Text DecorationTypeText;
        public LayoutGroup SwitchDecorationElementGrid;
        public GameObject SwitchDecorationElementPrefab;

        /// <summary>
        /// Rows now in the grid; Init replaces the whole list.
        /// </summary>
        public List<SwitchDecorationElementView> List = new List<SwitchDecorationElementView>();

        private UserDecorationType _targetDecorationType;

#region Initialize

        public void Init(UserDecorationType targetUserDecorationType)
        {
            _targetDecorationType = targetUserDecorationType;
            // Old rows are disposed and destroyed before the list is replaced, so opening for
            // another type leaves none of them behind.
            foreach (SwitchDecorationElementView view in List)
            {
                view.Dispose();
                Destroy(view.gameObject);
            }
            // Example: matching decorations with sequence 3, 1 and 2 are created in order 1, 2, 3
            // and take that sibling order in the grid.
            List = UserService.UserDecorationList.Where(x => x.Decoration.DecorationType == targetUserDecorationType.DecorationType)
                .OrderBy(x => x.Decoration.Sequence).Select(x => CreateElementView(x, targetUserDecorationType)).ToList();

            // The loop has no exit of its own; Unity ends it when this object is deactivated or
            // destroyed.
            StartCoroutine(UpdateInfo());
            UpdateTranslateText();
        }

        public override void UpdateTranslateText()
        {
            base.UpdateTranslateText();

            for (int i = 0, cnt = List.Count; i < cnt; ++i)
            {
                List[i].UpdateTranslateText();
            }

            // _targetDecorationType is null until the first Init, so the title is skipped for
            // translation updates that arrive earlier.
            if (_targetDecorationType != null)
            {
                DecorationTypeText.text = UserService.GetTranslatedMessage("Switch") + " " + UserService.GetTranslatedMessage(_targetDecorationType.DecorationType);
            }
        }

        private IEnumerator UpdateInfo()
        {
            while (true)
            {
                UpdateButtonBackground();
                // Polling catches coin balance changes, which the rows do not subscribe to.
                yield return new WaitForSeconds(0.2f);
            }
        }

        public void UpdateButtonBackground()
        {
            foreach (SwitchDecorationElementView view in List)
            {
                view.UpdateButtonBackground();
            }
        }

        public SwitchDecorationElementView CreateElementView(UserDecoration userDecoration, UserDecorationType userDecorationType)
        {
            GameObject element = Instantiate(SwitchDecorationElementPrefab);

            element.transform.SetParent(SwitchDecorationElementGrid.transform);
            // SetParent keeps world scale by default, so the scale is reset to stop the canvas
            // scale from resizing the row.
            element.transform.localScale = Vector3.one;

            SwitchDecorationElementView view = element.GetComponent<SwitchDecorationElementView>();
            // Init runs after parenting, so the row is already inside the grid when it calls
            // UpdateScrollRect.
            view.Init(userDecoration, userDecorationType);

            return view;
        }

#endregion


        public void OnCloseButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            Close();
        }

#region Close

        public override void Close(bool transition = true)
        {
            foreach (SwitchDecorationElementView view in List)
            {
                // Only subscriptions are dropped; the rows stay in List until the next Init
                // destroys them.
                view.ClearDisposables();
            }

            base.Close(transition);
        }

#endregion
    }
}
