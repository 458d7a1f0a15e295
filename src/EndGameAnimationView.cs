/*
 * Plays the end-of-game win or lose effect for a fixed six seconds, then either offers an
 * ad-funded revival or goes to the game result view. OnEnterView decides the outcome, starts the
 * music and character animations, and launches the PlayEndGameAnimation coroutine.
 * OnAnimationFinished then chooses between revival and the result view. An optional gray image
 * passed in as a parameter becomes the lose container's dim background and is hidden again in
 * OnLeaveView.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using RED.Service;
using RED.Models;
using UnityEngine.UI;

public class EndGameAnimationView : DefaultView {

    /// <summary>
    /// Seconds the win or lose container stays on screen before OnAnimationFinished runs.
    /// </summary>
    private float WIN_LOSE_EFFECT_DURATION = 6f;

    public WinGameContainer WinGameContainer;
    public LoseGameContainer LoseGameContainer;

    private IGameStateService GameStateService;
    private IMapService MapService;
    private ITutorialService TutorialService;
    private bool _isWin;
    private float _elapsedYears;
    private Image _imageGray;

    public const string GrayImageKey = "GrayImageKey";

    public override void Init()
    {
        base.Init();

        GameStateService = UserDataService.GameStateService;
        MapService = UserDataService.GetUserMapService();
        TutorialService = UserDataService.GetTutorialService();
    }

    public override void OnEnterView(Dictionary<string, object> param = null)
    {
        // The gray image starts active but fully transparent (alpha 0), so the lose effect can
        // fade it in.
        if (param != null && param.ContainsKey(GrayImageKey))
        {
            _imageGray = (Image) param[GrayImageKey];

            LoseGameContainer.ImageDimBg = _imageGray;

            _imageGray.gameObject.SetActive(true);
            _imageGray.color = new Color(1, 1, 1, 0);
        }

        // Elapsed time in years as a fraction, so 30 months gives 2.5, shown as "2.5" by the
        // "{0:0.0}" format below.
        _elapsedYears = GameStateService.DateTimeStatus.ElapsedMonths / 12f;
        _isWin = GameStateService.IsGameWin();

        // The first game always ends as a loss, whatever IsGameWin says, and clears the first-game
        // flag.
        if(TutorialService.IsFirstGame)
        {
            _isWin = false;
            TutorialService.IsFirstGame = false;
        }

        UpdateTranslateText();
        SoundManager.StopMusic();
        WinGameContainer.gameObject.SetActive(false);
        LoseGameContainer.gameObject.SetActive(false);
        if (_isWin)
        {
            SoundManager.PlayWinBgm();
            WinGameContainer.SetEffect(UserDataService.GetTranslatedText("UI_GameResult_Congratulations"), UserDataService.GetTranslatedText("UI_GameResult_YouCompleted"),
             string.Format("{0:0.0} {1}",_elapsedYears, UserDataService.GetTranslatedText("UI_GameResult_Term")));
            UserDataService.GetCharacterService().CharacterPlayHappyAnimation((int) CharacterType.Activist);
            UserDataService.GetCharacterService().CharacterPlayHappyAnimation((int) CharacterType.Businessman);
            UserDataService.GetCharacterService().CharacterPlayHappyAnimation((int) CharacterType.Environmentalist);
        }
        else
        {
            SoundManager.PlayEndGame();
            UserDataService.GetCharacterService().CharacterPlayTooSadToTalkAnimation((int) CharacterType.Activist);
            UserDataService.GetCharacterService().CharacterPlayTooSadToTalkAnimation((int) CharacterType.Businessman);
            UserDataService.GetCharacterService().CharacterPlayTooSadToTalkAnimation((int) CharacterType.Environmentalist);

            // Bankruptcy is checked first, so when both treasury and population are at zero the
            // bankrupt message is shown. If neither is at zero, as in a forced first-game loss, no
            // lose message is set.
            if(GameStateService.TreasuryStatus.Treasury <= 0)
            {

                LoseGameContainer.SetEffect(UserDataService.GetTranslatedText("UI_GameResult_Bankrupt"), UserDataService.GetTranslatedText("UI_GameResult_BankruptSub"), LoseGameContainer.LoseType.TreasuryZero);
            }
            else if (GameStateService.PopulationStatus.Population <= 0)
            {
                LoseGameContainer.SetEffect(UserDataService.GetTranslatedText("UI_GameResult_NoPopulation"), UserDataService.GetTranslatedText("UI_GameResult_NoPopulationSub"), LoseGameContainer.LoseType.PopulationZero);
            }
        }

        UpdateTranslateText();

        // The coroutine shows the container now and ends in OnAnimationFinished.
        StartCoroutine(PlayEndGameAnimation());
    }

    private void OnAnimationFinished()
    {
        // Revival is offered only after a loss, while the lose video is allowed and an in-game ad
        // is available. Otherwise the result view opens directly.
        if(!_isWin && GameStateService.CanPlayVideoInLose && ViewManager.AdsService.HasAds("InGame"))
        {
            // Popup type picks population first; the revival below refills each of treasury and
            // population that is at zero, so both when both are.
            ViewManager.ShowRevertPopup(GameStateService.PopulationStatus.Population <= 0 ? "Population" : "Treasury", delegate(Popup.CallBackIndex index) {
                if(index == Popup.CallBackIndex.Yes)
                {
                    if(GameStateService.TreasuryStatus.Treasury <= 0)
                    {
                        // Refill amounts come from the general config. Growth is refilled only
                        // together with population, and only if it is at or below zero.
                        GameStateService.TreasuryStatus.Treasury = UserDataService.GeneralConfig.VideoBankruptCoinAdd;
                    }
                    if(GameStateService.PopulationStatus.Population <= 0)
                    {
                        GameStateService.PopulationStatus.Population = UserDataService.GeneralConfig.VideoCivilizationEndCitizenAdd;
                        
                        if (GameStateService.PopulationStatus.Growth <=0)
                        {
                            GameStateService.PopulationStatus.Growth  = UserDataService.GeneralConfig.VideoCiviliaztionEndGrowthAdd; 
                        }

                    }
                    // The game-over state is reverted before returning to the front view.
                    GameStateService.RevertGameOver();
                    ViewManager.BackToFrontView();
                }
                else
                {
                     // Declining clears the map's structures and then shows the result view.
                     StartCoroutine(RemoveMapStructuresAnimation());
                }
            });
        }
        else
        {
            ViewManager.GoToGameResultView(_imageGray);
        }
    }

    /// <summary>
    /// Integer division of months by 12, so 30 months gives "2". The years argument plays no part.
    /// </summary>
    private string GetCivilizationLength(int years, int months)
    {
        return string.Format("{0}", months / 12);
    }    

    public void OnNewGameClicked()
    {
        SoundManager.PlayButtonClose();
        ViewManager.GoToMenuViewFromGame();
    }

    private IEnumerator PlayEndGameAnimation()
    {
		
		if (_isWin)
        {
            WinGameContainer.gameObject.SetActive(true);
        }
        else
        {
            LoseGameContainer.gameObject.SetActive(true);
        }

        // Both containers are stopped and hidden after the wait, before the next step is chosen.
        yield return new WaitForSeconds(WIN_LOSE_EFFECT_DURATION);

        if (_isWin)
        {
            WinGameContainer.StopEffect();
            WinGameContainer.gameObject.SetActive(false);
        }
        else
        {
            LoseGameContainer.StopEffect();
            LoseGameContainer.gameObject.SetActive(false);
            
        }

        OnAnimationFinished();
    }

    private IEnumerator RemoveMapStructuresAnimation()
    {
        MapService.RemoveAllStructures();
        // One second elapses after the structures are removed before the result view opens.
        yield return new WaitForSeconds(1f);

        ViewManager.GoToGameResultView(_imageGray);
    }

    public override void OnLeaveView()
    {
        // Hides the dim image and drops the reference, so the next entry starts without one unless
        // a new image is passed.
        if(LoseGameContainer.ImageDimBg != null)
        {
            LoseGameContainer.ImageDimBg.gameObject.SetActive(false);
        }
        LoseGameContainer.ImageDimBg = null;
        
        base.OnLeaveView();
    }
}
