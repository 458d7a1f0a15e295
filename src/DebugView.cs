/*
 * Debug panel handlers that push game state directly, either through the IDebugManager obtained in
 * Init or by writing fields of UserDataService.GameStateService. Init must run before any handler
 * that calls DebugManager, since the field stays null until then. The end-game and direct win or
 * lose handlers set several values together and then raise a state flag.
 */
using UnityEngine;
using UnityEngine.UI;
using RED.Models;

public class DebugView : DefaultView
{
   #region local variable
   private IDebugManager DebugManager = null;
   #endregion


    
   public override void Init()
   {
        base.Init();
        DebugManager = UserDataService.GetDebugManager();
   }

    #region Game UI
    public void OnChangePopulationClicked(int amount)
    {
        DebugManager.ChangePopulation(amount);
    }

    public void OnChangeCarbonEmissionClicked(int amount)
    {
        DebugManager.ChangeCarbonEmission(amount);
    }

    public void OnChangeScientistHappinessClicked(float amount)
    {
        // The happiness target is the character card id.
        DebugManager.ChangeHappiness(RED.Models.CharacterSelected.ScientistCard, amount);
    }

    public void OnChangeCapitalistHappinessClicked(float amount)
    {
        DebugManager.ChangeHappiness(RED.Models.CharacterSelected.CapitalistCard, amount);
    }

    public void OnChangeCitizenHappinessClicked(float amount)
    {
        DebugManager.ChangeHappiness(RED.Models.CharacterSelected.CitizenCard, amount);
    }

    public void OnCloseClicked()
    {
        ViewManager.BackToFrontView();
    }

    public void OnStartNewGameClicked()
    {
        ViewManager.StartNewGame();
    }

    public void OnSeasonChange()
    {

    }

    public void OnSaveSnapshot()
    {
        DebugManager.SaveSnapshot();
    }

    public void OnLoadSnapshot()
    {
        DebugManager.LoadMapSnapshot();
    }
    public void OnGainGem(int amt)
    {
        SoundManager.PlayCollectGem();
        UserDataService.GainGem(amt);
    }
    
    public void OnBuildStructureClick(bool isEco)
    {
        // Population is raised to its cap before the build call.
        UserDataService.GameStateService.PopulationStatus.Population = UserDataService.GameStateService.PopulationCap;
        DebugManager.BuildStructure(isEco);
    }

    public void OnGainTreasuryClicked(int amount)
    {
        UserDataService.GameStateService.TreasuryStatus.Treasury += amount;
    }
    public void OnGrowthClicked(float amount)
    {
        UserDataService.GameStateService.PopulationStatus.Growth += amount;
    }    

    /// <summary>
    /// Loads the end-game map and sets carbon, emergency state and music for the chosen ending,
    /// then fixes population at 10000000, growth at 1.5 and treasury at 1000 for both endings.
    /// </summary>
    public void OnReachEndGameClicked(bool isEco)
    {
        DebugManager.LoadEndGameMap(isEco);

        if(!isEco){
            // The non-eco branch sets accumulated carbon to a fixed 50000, raises the emergency
            // flag and switches the background music.
            UserDataService.GameStateService.CarbonStatus.AccumulatedCarbonEmission = 50000L;
            UserDataService.GameStateService.TriggerEmergencyState = true;
            SoundManager.SwitchBgm(true);
        }
        else{            
            // The eco branch subtracts the current CarbonEmission once from the accumulated total,
            // so 12000 minus 300 leaves 11700, and it clears the emergency flag.
            UserDataService.GameStateService.CarbonStatus.AccumulatedCarbonEmission -= UserDataService.GameStateService.CarbonStatus.CarbonEmission;
            UserDataService.GameStateService.TriggerEmergencyState = false;
            SoundManager.PlayNormalBgm();
        }

        UserDataService.GameStateService.PopulationStatus.Population = 10000000L;
        UserDataService.GameStateService.PopulationStatus.Growth = 1.5f;

        UserDataService.GameStateService.TreasuryStatus.Treasury = 1000L;
    }

    /// <summary>
    /// Win and lose differ only in HighScoreMonths and ElapsedMonths: win sets them to 0 and 13,
    /// lose to 1 and 0. Both clear treasury and population and raise TriggerGameFinish.
    /// </summary>
    public void OnBtnDirectWin(){

        UserDataService.GetUserData().HighScoreMonths = 0;
        UserDataService.GameStateService.DateTimeStatus.ElapsedMonths = 13;
        
        UserDataService.GameStateService.TreasuryStatus.Treasury = 0;

        UserDataService.GameStateService.PopulationStatus.Population = 0;
        UserDataService.GameStateService.TriggerGameFinish =true;

    }


    public void OnBtnDirectLose(){

        UserDataService.GetUserData().HighScoreMonths = 1;
        UserDataService.GameStateService.DateTimeStatus.ElapsedMonths = 0;
        
        UserDataService.GameStateService.TreasuryStatus.Treasury = 0;

        UserDataService.GameStateService.PopulationStatus.Population = 0;
        UserDataService.GameStateService.TriggerGameFinish =true;

    }


    #endregion

}
