/*
 * Lists the four seasons and their carbon variants, with a sprite name for each.
 */
namespace RED.Models
{
    public class Season
    {
        public enum SeasonEnum
        {
            Spring = 0,
            Summer = 1,
            Autumn = 2,
            Winter = 3,
            SpringCarbon = 4,
            SummerCarbon = 5,
            AutumnCarbon = 6,
            WinterCarbon = 7
        }

        /// <summary>
        /// Indexed by a SeasonEnum's int value, so both must keep the same order and the same eight
        /// entries.
        /// </summary>
        public static readonly string[] SeasonSpriteNames = {"spring", "summer", "autumn", "winter", "spring_carbon", "summer_carbon", "autumn_carbon", "winter_carbon" };

    }
}
