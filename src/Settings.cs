/*
 * Settings panel that binds a slider to sound-effect volume and a toggle to vibration. Awake loads
 * both values from their managers, and later changes are written back to them.
 */
using UnityEngine;
using UnityEngine.UI;
using HyperCasual.Vibration;

public class Settings : MonoBehaviour
{
	[SerializeField] private Slider seVolumeSlider;
	[SerializeField] private Toggle vibrationToggle;
    [SerializeField] private CanvasGroup canvasGroup;

    private void Awake()
    {
        // Listeners are attached before the stored values are assigned, so an assignment that
        // changes a control calls its handler. The volume handler returns early while the panel's
        // alpha is below 0.5.
        seVolumeSlider.onValueChanged.AddListener(OnChangeSeVolume);
        vibrationToggle.onValueChanged.AddListener(OnChangeVibration);
		seVolumeSlider.value = AutoCreateSingletonMonoBehaviour<SoundManager>.Instance.SEVolume;
		vibrationToggle.isOn = SettingsObject<VibrationManager>.Instance.Enable;
    }

    private void OnChangeBgmVolume(float volume)
    {
        if (canvasGroup.alpha < 0.5f)
        {
            return;
        }
    }

    private void OnChangeSeVolume(float volume)
    {
        if (canvasGroup.alpha < 0.5f)
        {
            return;
        }
        AutoCreateSingletonMonoBehaviour<SoundManager>.Instance.SEVolume = seVolumeSlider.value;
    }

    /// <summary>
    /// This handler has no alpha check, so every change, including the initial assignment, is
    /// passed to the vibration manager.
    /// </summary>
    private void OnChangeVibration(bool isOn)
    {
        SettingsObject<VibrationManager>.Instance.SetEnable(isOn);
    }

    public void Show()
    {
        canvasGroup.Show();
    }

    public void Close()
    {
        canvasGroup.Hide();
    }
}
