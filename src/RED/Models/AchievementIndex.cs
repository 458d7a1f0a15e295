/*
 * Numbers achievement kinds 1 to 11 with explicit values, so no member equals the default of 0.
 */
namespace RED.Models
{
    public enum AchievementIndex
    {
        CollectStructures = 1,
        CollectTargetStructure1 = 2,
        CollectTargetStructure2 = 3,
        ReachYears = 4,
        ReachCitizens1 = 5,
        ReachCitizens2 = 6,
        MailPowerUp = 7,
        RichyRich = 8,
        EcofriendlyBuildingCount = 9,
        IndustrialBuildingCount = 10,
        EcofriendlyIndustrialBuildingCount = 11
    }
}
