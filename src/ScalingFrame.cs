/*
 * Frame that, when shown, can play an open sound and gives the assigned panel a short DOTween
 * punch-scale. Pressing back can play a close sound and then hides the current frame through
 * RMFrameManager.
 */
using Common.Audio;
using DG.Tweening;
using Lanretor.UI;
using NorriZo;
using UnityEngine;

public class ScalingFrame : Frame
{
    [SerializeField] 
    private Transform panelToScale;
    
    [SerializeField] 
    private bool playFrameSfx = true;
    
    protected override void DidShow()
    {
        base.DidShow();

        if (playFrameSfx)
        {
            AudioManager.Instance.PlaySFX(AudioId.MenuOpen);
        }

        if (panelToScale != null)
        {
            // Punch of 5% on each axis for 0.3 s, with 10 vibrations and elasticity 0.5; the panel
            // ends back at its starting scale.
            panelToScale.DOPunchScale(new Vector3(0.05f, 0.05f, 0.05f), 0.3f, 10, 0.5f);
        }
    }

    public override void DidPressBack()
    {
        if (playFrameSfx)
        {
            AudioManager.Instance.PlaySFX(AudioId.MenuClose);
        }

        base.DidPressBack();
        
        // Runs after base.DidPressBack and hides whichever frame the manager holds as current.
        RMFrameManager.Instance.HideCurrent();
    }
}
