/*
 * Serializable holder for a single sound on/off option.
 */
using System;

[Serializable]
public class OptionsData {
    bool soundsOn;

	public OptionsData(bool soundOn)
	{
		this.soundsOn = soundOn;
	}

	public bool GetSound()
	{
		return soundsOn;
	}

	public void SetSound(bool soundOn)
	{
		this.soundsOn = soundOn;
	}

}
