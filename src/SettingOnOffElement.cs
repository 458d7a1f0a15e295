using UnityEngine.UI;

/// <summary>
/// Settings row with an on/off switch, used for music and sound.
/// </summary>
public class SettingOnOffElement : SettingElementView
{
    public Image ImageOn;
    public Image ImageOff;

    public void SetOffOn(bool isOff)
    {
        ImageOn.gameObject.SetActive(!isOff);
        ImageOff.gameObject.SetActive(isOff);
    }
}
