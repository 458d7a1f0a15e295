/*
 * Routes the game audio through four AudioSources: music, one-shot effects, a looping character
 * mood and the bird intro. Volumes are read from PlayerPrefs in Awake and written back on each
 * set, so a set value is kept for the next run. Every music change passes through PlayMusic, which
 * cancels any music still waiting behind a delay, so a delayed start cannot override a later
 * direct one.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Plays the music on one source and the effects on another; the character moods and the bird
/// intro have their own sources so they can be stopped. The two volumes are kept in PlayerPrefs.
/// </summary>
public class SoundManager : MonoBehaviour, ISoundManager
{
    public const string MusicVolumeKey = "music_volume";
    public const string SoundVolumeKey = "sound_volume";

    public AudioSource MusicSource;
    public AudioSource SoundSource;
    public AudioSource CharacterSource;
    public AudioSource BirdSource;

    [Header("Music")]
    public AudioClip MenuBgm;
    public AudioClip NormalBgm;
    public AudioClip EmergencyBgm;
    public AudioClip WinBgm;
    public AudioClip GachaIntroBgm;
    public AudioClip GachaMainBgm;

    [Header("Buttons")]
    public AudioClip ButtonYes;
    public AudioClip ButtonNo;
    public AudioClip ButtonClose;
    public AudioClip ButtonMenu;
    public AudioClip ButtonPause;
    public AudioClip ButtonSettings;
    public AudioClip ButtonStore;
    public AudioClip ButtonQuiz;
    public AudioClip ButtonRewardInfo;
    public AudioClip ButtonRewards;
    public AudioClip ButtonLeaderBoard;
    public AudioClip ButtonCharacter;
    public AudioClip ButtonTip;

    [Header("Effects")]
    public AudioClip CollectGem;
    public AudioClip CollectMail;
    public AudioClip SpendGem;
    public AudioClip DecisionYes;
    public AudioClip DecisionNo;
    public AudioClip OpenDecisionPopup;
    public AudioClip Positive;
    public AudioClip Negative;
    public AudioClip ShowBuilder;
    public AudioClip EndGame;
    public AudioClip StarsPopup;
    public AudioClip GachaReward;
    public AudioClip GachaGemReward;
    public AudioClip GachaNew;
    public AudioClip BirdButton;
    public AudioClip BirdIntro;
    public AudioClip SeasonChange;
    public AudioClip WinterSeasonChange;
    public AudioClip CharacterExcited;
    public AudioClip CharacterImpatient;
    public AudioClip CharacterAngry;

    private Coroutine _delayedMusic;

    void Awake()
    {
        // Music and moods loop until they are replaced or stopped; the loop flag of the effect and
        // bird sources is left as set in the scene.
        MusicSource.loop = true;
        CharacterSource.loop = true;
        // Stored volumes are applied at start; with no saved key both default to 1, full volume.
        MusicSource.volume = MusicVolume;
        SoundSource.volume = CharacterSource.volume = BirdSource.volume = SoundVolume;
    }

    public float MusicVolume
    {
        // Reads PlayerPrefs on each get rather than caching, so it reflects the last stored value.
        get { return PlayerPrefs.GetFloat(MusicVolumeKey, 1f); }
        set
        {
            // The setter persists the value and applies it to the music source right away; the
            // value is stored as given, with no clamping.
            PlayerPrefs.SetFloat(MusicVolumeKey, value);
            MusicSource.volume = value;
        }
    }

    public float SoundVolume
    {
        get { return PlayerPrefs.GetFloat(SoundVolumeKey, 1f); }
        set
        {
            // One effects volume drives three sources, so character moods and the bird intro
            // follow the sound setting.
            PlayerPrefs.SetFloat(SoundVolumeKey, value);
            SoundSource.volume = CharacterSource.volume = BirdSource.volume = value;
        }
    }

    #region Music

    /// <summary>
    /// Keeps a clip that is already playing, so a repeated call does not restart it.
    /// </summary>
    private void PlayMusic(AudioClip clip)
    {
        // Cancelling first means a pending delayed track cannot start later over this one.
        CancelDelayedMusic();
        // Clip and isPlaying are both checked: SwitchBgm(false) while NormalBgm plays keeps it
        // going, but a stopped or paused source holding the same clip is played again from the
        // start.
        if (MusicSource.clip == clip && MusicSource.isPlaying)
        {
            return;
        }
        MusicSource.clip = clip;
        MusicSource.Play();
    }

    private void CancelDelayedMusic()
    {
        if (_delayedMusic != null)
        {
            StopCoroutine(_delayedMusic);
            _delayedMusic = null;
        }
    }

    private IEnumerator PlayMusicWithDelay(AudioClip clip, float delay)
    {
        yield return new WaitForSeconds(delay);
        // Cleared before PlayMusic, so the cancel step inside it finds nothing and does not stop
        // this coroutine.
        _delayedMusic = null;
        PlayMusic(clip);
    }

    public void PlayMenuBgm()
    {
        PlayMusic(MenuBgm);
    }

    public void PlayMenuBgmWithDelay(float delay)
    {
        // Only one delayed track is pending at a time; a second call replaces the first.
        CancelDelayedMusic();
        _delayedMusic = StartCoroutine(PlayMusicWithDelay(MenuBgm, delay));
    }

    public void PlayNormalBgm()
    {
        PlayMusic(NormalBgm);
    }

    public void SwitchBgm(bool emergency)
    {
        PlayMusic(emergency ? EmergencyBgm : NormalBgm);
    }

    public void PlayWinBgm()
    {
        PlayMusic(WinBgm);
    }

    public void PlayGachaIntroBgm()
    {
        PlayMusic(GachaIntroBgm);
    }

    public void PlayGachaMainBgm()
    {
        PlayMusic(GachaMainBgm);
    }

    public void StopMusic()
    {
        // Cancelled too, so a pending menu track does not start after the stop.
        CancelDelayedMusic();
        MusicSource.Stop();
    }

    /// <summary>
    /// Pausing holds the character sounds, and the music too when asked (while an ad plays);
    /// resuming lets both go on.
    /// </summary>
    public void PauseGame(bool pause, bool pauseMusic = false)
    {
        // With pause true and pauseMusic false, only the character mood holds; the resume branch
        // unpauses both sources.
        if (pause)
        {
            CharacterSource.Pause();
            if (pauseMusic)
            {
                MusicSource.Pause();
            }
        }
        else
        {
            CharacterSource.UnPause();
            MusicSource.UnPause();
        }
    }

    #endregion

    #region Effects

    private void PlaySound(AudioClip clip)
    {
        // PlayOneShot lets effects overlap on the one source, and SoundVolume scales them through
        // it.
        SoundSource.PlayOneShot(clip);
    }

    /// <summary>
    /// Delayed effects are not tracked, so no method here cancels them once started.
    /// </summary>
    private IEnumerator PlaySoundWithDelay(AudioClip clip, float delay)
    {
        yield return new WaitForSeconds(delay);
        PlaySound(clip);
    }

    public void PlayButtonYes() { PlaySound(ButtonYes); }
    public void PlayButtonNo() { PlaySound(ButtonNo); }
    public void PlayButtonClose() { PlaySound(ButtonClose); }
    public void PlayButtonMenu() { PlaySound(ButtonMenu); }
    public void PlayButtonPause() { PlaySound(ButtonPause); }
    public void PlayButtonSettings() { PlaySound(ButtonSettings); }
    public void PlayButtonStore() { PlaySound(ButtonStore); }
    public void PlayButtonQuiz() { PlaySound(ButtonQuiz); }
    public void PlayButtonRewardInfo() { PlaySound(ButtonRewardInfo); }
    public void PlayButtonRewards() { PlaySound(ButtonRewards); }
    public void PlayButtonLeaderBoard() { PlaySound(ButtonLeaderBoard); }
    public void PlayButtonCharacter() { PlaySound(ButtonCharacter); }
    public void PlayButtonTip() { PlaySound(ButtonTip); }

    public void PlayCollectGem() { PlaySound(CollectGem); }
    public void PlayCollectMail() { PlaySound(CollectMail); }
    public void PlaySpendGem() { PlaySound(SpendGem); }
    public void PlayDecisionYes() { PlaySound(DecisionYes); }
    public void PlayDecisionNo() { PlaySound(DecisionNo); }
    public void PlayOpenDecisionPopup() { PlaySound(OpenDecisionPopup); }
    public void PlayPositive() { PlaySound(Positive); }
    public void PlayNegative() { PlaySound(Negative); }
    public void PlayShowBuilder() { PlaySound(ShowBuilder); }
    public void PlayEndGame() { PlaySound(EndGame); }
    public void PlayStarsPopup() { PlaySound(StarsPopup); }
    public void PlayGachaReward() { PlaySound(GachaReward); }
    public void PlayBirdButton() { PlaySound(BirdButton); }
    public void PlaySeasonChange() { PlaySound(SeasonChange); }
    public void PlayWinterSeasonChange() { PlaySound(WinterSeasonChange); }

    public void PlayGachaGemRewardWithDelay(float delay)
    {
        // Each call starts its own coroutine, so calls in quick succession can overlap.
        StartCoroutine(PlaySoundWithDelay(GachaGemReward, delay));
    }

    public void PlayGachaNewWithDelay(float delay)
    {
        StartCoroutine(PlaySoundWithDelay(GachaNew, delay));
    }

    public void PlayBirdIntro()
    {
        // The bird intro has its own source, so StopBirdIntro ends it without cutting effects
        // playing on SoundSource.
        BirdSource.clip = BirdIntro;
        BirdSource.Play();
    }

    public void StopBirdIntro()
    {
        BirdSource.Stop();
    }

    #endregion

    #region Character moods

    /// <summary>
    /// One mood loops at a time; a Stop call ends it only when that mood is the one playing.
    /// </summary>
    private void PlayCharacter(AudioClip clip)
    {
        // Because CharacterSource.loop is set in Awake, a mood keeps looping until a matching Stop
        // call or another mood replaces it.
        CharacterSource.clip = clip;
        CharacterSource.Play();
    }

    private void StopCharacter(AudioClip clip)
    {
        // Example: while Angry loops, StopCharacterExcited does nothing and Angry continues.
        if (CharacterSource.clip == clip)
        {
            CharacterSource.Stop();
        }
    }

    public void PlayCharacterExcited() { PlayCharacter(CharacterExcited); }
    public void PlayCharacterImpatient() { PlayCharacter(CharacterImpatient); }
    public void PlayCharacterAngry() { PlayCharacter(CharacterAngry); }
    public void StopCharacterExcited() { StopCharacter(CharacterExcited); }
    public void StopCharacterImpatient() { StopCharacter(CharacterImpatient); }
    public void StopCharacterAngry() { StopCharacter(CharacterAngry); }

    #endregion
}
