/*
 * Pause menu: Start pops the panel and hides the trial-end confirmation. Back and Resume close the
 * frame and unpause the game. Main Menu opens one of two confirmations depending on whether a
 * trial is running. Confirming either one exits to the main menu, and the trial path ends the
 * trial first.
 */
using Common.Audio;
using Lanretor;
using Lanretor.Util;
using NorriZo;
using UnityEngine;

public class PauseFrame : ScalingFrame
{
    [SerializeField]
    private Animator m_panelAnimator;

    [SerializeField]
    private Animator m_confirmPanelAnimator;

    [SerializeField] private GameObject endTrialConfirmation = null;

    private void Start()
    {
        m_panelAnimator.SetTrigger("Pop");
        endTrialConfirmation.SetActive(false);
    }

    public override void DidPressBack()
    {
        base.DidPressBack();
        GameManager.Instance.PauseGame(false);
    }

    // --- Button Press Events ---
    public void DidPressResume()
    {
        // Resume goes through the same back path, so unpausing happens in one place.
        DidPressBack();
    }

    public void DidPressMainMenu()
    {
        AudioManager.Instance.PlaySFX(AudioId.MenuOpen);

        // A running trial gets the end-trial confirmation; otherwise the generic exit confirmation
        // pops.
        if (PlayerDataManager.Instance.IsRunningTrial()) {
            endTrialConfirmation.SetActive(true);
        } else {
            m_confirmPanelAnimator.gameObject.SetActive(true);
            m_confirmPanelAnimator.SetTrigger("Pop");
        }
    }

    public void DidPressExitToHome()
    {
        AudioManager.Instance.PlaySFX(AudioId.MenuClose);
        GameManager.Instance.ExitToMainMenu();
    }

    public void DidPressEndTrial() {
        AudioManager.Instance.PlaySFX(AudioId.MenuClose);
        PlayerDataManager.Instance.EndTrial();
        GameManager.Instance.ExitToMainMenu();
    }

    public void DidPressCancelExit()
    {
        AudioManager.Instance.PlaySFX(AudioId.MenuClose);
        m_confirmPanelAnimator.gameObject.SetActive(false);
    }

    public void DidPressKeepPlaying() {
        endTrialConfirmation.SetActive(false);
    }

    public override void DidPressAndroidBack()
    {
        // Android back only hides the exit confirmation; it never resumes the game or closes this
        // frame.
        if (isFocused)
        {
            DidPressCancelExit();
        }
    }
}
