/*
 * Drives the new-game panel, where the player types a name and picks one of two gender buttons
 * before confirming. Init resets both choices to unselected and focuses the name field. The click
 * and name-change handlers each end in UpdateCanConfirm, which swaps the confirm button with its
 * blocker. On confirm, the name and a code taken from the male highlight go to UserService, the
 * intro tutorial is checked, and the panel closes. Update spins the background behind whichever
 * highlight is active.
 */
using UnityEngine;
using UnityEngine.UI;

namespace IXNETEC.Views
{
  /// <summary>
  /// Represents a game view.
  /// </summary>
  public class InitGamePanelView : BasePanelView
  {
    public InputField PlayerNameText;
    public Button MaleButton;
    public Button FemaleButton;
    
    public GameObject MaleHighlight;
    public GameObject FemaleHighlight;

    public Button ConfirmButton;
    public GameObject ConfirmBlock;
    
    public GameObject MaleRotateBg;
    public GameObject FemaleRotateBg;
    
    /// <summary>
    /// Both buttons are shown and both highlights hidden, so no gender counts as chosen until a
    /// button is clicked.
    /// </summary>
    public void Init()
    {
      MaleButton.gameObject.SetActive(true);
      MaleHighlight.SetActive(false);
      
      FemaleButton.gameObject.SetActive(true);
      FemaleHighlight.SetActive(false);

      UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(PlayerNameText.gameObject);
      UpdateTranslateText();
    }
    
    public void OnPlayerNameChanged()
    {
      UpdateCanConfirm();
    }
    
    public void OnMaleButtonClick()
    {
      SoundManager.PlayButtonGeneral();
      MaleButton.gameObject.SetActive(false);
      MaleHighlight.SetActive(true);
      
      FemaleButton.gameObject.SetActive(true);
      FemaleHighlight.SetActive(false);
      
      UpdateCanConfirm();
    }
    
    public void OnFemaleButtonClick()
    {
      SoundManager.PlayButtonGeneral();
      MaleButton.gameObject.SetActive(true);
      MaleHighlight.SetActive(false);
      
      FemaleButton.gameObject.SetActive(false);
      FemaleHighlight.SetActive(true);
      
      UpdateCanConfirm();
    }
    
    /// <summary>
    /// Confirm is allowed only with a non-empty name and one highlight active; for example, a typed
    /// name with no gender picked keeps ConfirmBlock shown.
    /// </summary>
    public void UpdateCanConfirm()
    {
      var canConfirm = true;
      
      if (string.IsNullOrEmpty(PlayerNameText.text))
        canConfirm = false;
        
      if (!MaleHighlight.activeSelf && !FemaleHighlight.activeSelf)
        canConfirm = false;
      
      ConfirmButton.gameObject.SetActive(canConfirm);
      ConfirmBlock.SetActive(!canConfirm);
    }
    
    public void OnConfirmButtonClick()
    {
      SoundManager.PlayButtonGeneral();
      // The highlight state is what carries the choice here: 101 when the male highlight is on,
      // otherwise 201.
      UserService.InitGame(PlayerNameText.text, MaleHighlight.activeSelf ? 101 : 201);
      UserService.CheckStartTutorial("IntroDialog");
      Close();
    }
    
    /// <summary>
    /// Each frame, the active highlight's background z angle drops by one degree, so the spin speed
    /// follows the frame rate.
    /// </summary>
    public void Update()
    {
      if (MaleHighlight.gameObject.activeSelf)
      {
        MaleRotateBg.transform.localEulerAngles = new Vector3(0, 0, MaleRotateBg.transform.localEulerAngles.z - 1);
      }
      
      if (FemaleHighlight.gameObject.activeSelf)
      {
        FemaleRotateBg.transform.localEulerAngles = new Vector3(0, 0, FemaleRotateBg.transform.localEulerAngles.z - 1);
      }
    }
  }
}
