/*
 * Maps three UI slider values onto exposed AudioMixer parameters in decibels; Start pushes the
 * sliders' initial values so the mixer matches them.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

public class VolumeSettings : MonoBehaviour
{
    [SerializeField] private AudioMixer myMixer;
    [SerializeField] private Slider musicSlider;
    [SerializeField] private Slider sfxSlider;
    [SerializeField] private Slider masterSlider;

    // Start is called before the first frame update
    void Start()
    {
        SetMusicVolume();
        SetSFXVolume();
        SetMasterVolume();
    }

    public void SetMusicVolume()
    {
        float volume = musicSlider.value;
        // 20·log10 turns linear gain into decibels: 1 gives 0 dB and 0.5 gives about -6 dB.
        myMixer.SetFloat("music", Mathf.Log10(volume)*20);

        // log10(0) is negative infinity, so a zero slider is overwritten with -80 dB, which is
        // treated as silence.
        if (volume == 0)
        {
            myMixer.SetFloat("music", -80.0f);
        }
    }
    public void SetSFXVolume()
    {
        float volume = sfxSlider.value;
        myMixer.SetFloat("sfx", Mathf.Log10(volume)*20);

        if (volume == 0)
        {
            myMixer.SetFloat("sfx", -80.0f);
        }
    }
    public void SetMasterVolume()
    {
        float volume = masterSlider.value;
        myMixer.SetFloat("master", Mathf.Log10(volume)*20);

        if (volume == 0)
        {
            myMixer.SetFloat("master", -80.0f);
        }
    }
}
