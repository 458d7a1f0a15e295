/// <summary>
/// Music and sound effects as the views and the map play them. Volumes run 0..1.
/// </summary>
public interface ISoundManager
{
    float MusicVolume { get; set; }
    float SoundVolume { get; set; }

    void PlayMenuBgm();
    /// <summary>
    /// Like PlayMenuBgm, but starts after the given delay.
    /// </summary>
    void PlayMenuBgmWithDelay(float delay);
    void PlayNormalBgm();
    void SwitchBgm(bool emergency);
    void PlayWinBgm();
    void PlayGachaIntroBgm();
    void PlayGachaMainBgm();
    void StopMusic();
    /// <summary>
    /// pauseMusic is optional and defaults to false, so callers that pass only the pause flag get
    /// that default.
    /// </summary>
    void PauseGame(bool pause, bool pauseMusic = false);

    /// <summary>
    /// Button sounds, one call for each kind of button press.
    /// </summary>
    void PlayButtonYes();
    void PlayButtonNo();
    void PlayButtonClose();
    void PlayButtonMenu();
    void PlayButtonPause();
    void PlayButtonSettings();
    void PlayButtonStore();
    void PlayButtonQuiz();
    void PlayButtonRewardInfo();
    void PlayButtonRewards();
    void PlayButtonLeaderBoard();
    void PlayButtonCharacter();
    void PlayButtonTip();

    /// <summary>
    /// One-shot sounds for game events; the WithDelay calls take the delay before they play.
    /// </summary>
    void PlayCollectGem();
    void PlayCollectMail();
    void PlaySpendGem();
    void PlayDecisionYes();
    void PlayDecisionNo();
    void PlayOpenDecisionPopup();
    void PlayPositive();
    void PlayNegative();
    void PlayShowBuilder();
    void PlayEndGame();
    void PlayStarsPopup();
    void PlayGachaReward();
    void PlayGachaGemRewardWithDelay(float delay);
    void PlayGachaNewWithDelay(float delay);
    void PlayBirdButton();
    void PlayBirdIntro();
    /// <summary>
    /// StopBirdIntro is the only stop call among the game event sounds.
    /// </summary>
    void StopBirdIntro();
    void PlaySeasonChange();
    void PlayWinterSeasonChange();

    /// <summary>
    /// Each character mood sound here has its own matching Stop call.
    /// </summary>
    void PlayCharacterExcited();
    void PlayCharacterImpatient();
    void PlayCharacterAngry();
    void StopCharacterExcited();
    void StopCharacterImpatient();
    void StopCharacterAngry();
}
