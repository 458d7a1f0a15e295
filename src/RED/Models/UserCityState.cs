/*
 * Holds the city-wide simulation state (population, treasury, growth, calendar, carbon figures,
 * news and overpopulation timers, emergency flags and decision history) and saves it as one flat
 * MiniJSON object with short string keys. GenerateCityStateJson writes each saved property under
 * its key. LoadJson first checks that the parsed object has every key in AllUserCityStateJsonKeys,
 * then parses each value back from its string form. Several setters raise PropertyChanged.
 * Population and AccumulatedCarbonEmission also raise "CarbonEmission", because that value is
 * computed from both.
 */
using System.Collections.Generic;
using Melsatra.ISOMap.MiniJSON;
using RED.Service;
using System.ComponentModel;
using System.Linq;

namespace RED.Models
{
    public class UserCityState : INotifyPropertyChanged, ICarbonStatus, IClimateStatus, IDateTimeStatus, INewsStatus, IPopulationStatus, ITreasuryStatus
    {
        private long _population;
        private int _month;
        private int _elapsedMonths;
        private long _accumulatedCarbonEmission;
        private Season.SeasonEnum _currentSeason;
        /// <summary>
        /// Stays null until first read; the MadeDecisionsList getter then creates an empty list, so
        /// readers never get null.
        /// </summary>
        private List<int> _madeDecisionList = null;

        /// <summary>
        /// These strings are the saved format. Renaming one makes data saved under the old name
        /// fail the key check in LoadJson.
        /// </summary>
        private const string PopulationKey = "pop";
        private const string YearKey = "yr";
        private const string MonthKey = "mth";
        private const string CarbonRateKey = "cr";
        private const string RemainMonthRefreshTimeKey = "r_mth_rt";
        private const string RemainingNewsCooldownKey = "r_news_cd";
        private const string RemainOverPopCountdownTimeKey = "r_op_rt";
        private const string PrevCarbonRateKey = "prev_cr";
        private const string PrevPopulationKey = "prev_pop";
        private const string PrevCarbonEmissionKey = "prev_ce";
        private const string PopulationDecimalKey = "pop_dec";
        private const string AccumulatedCarbonEmissionKey = "accum_ce";
        private const string CurrentPopulationRangeKey = "cur_pop_rng";
        private const string CurrentCarbonEmissionRangeKey = "cur_ce_rng";
        private const string CurrentClimateIntensityKey = "cur_cli";
        private const string CurrentSeasonKey = "cur_season";
        private const string HighestCarbonEmissionRangeKey = "hi_ce";
        private const string HighestPopulationKey = "hi_pop";
        private const string SentRemoveStructureNewsKey = "has_sd_rm_str_news";
        private const string ElapsedMonthsKey = "el_mth";
        private const string ElapsedTimeKey = "el_time";
        private const string MadeDecisionsListKey = "md_dec_list";
        private const string IsEmergencyStateKey = "is_em_st_key";
        private const string IsOverPopStateKey = "is_op_st_key";
        private const string CurrentOverPopLevelKey = "cur_overpop_lvl";
        private const string MadeDecisionsCountKey = "md_decs";
        private const string HighestDecisionGroupIdKey = "hi_dec_gid";
        private const string FirstEmergencyStateKey = "fst_em_st";
        private const string PostBuildDecisionBufferRemainTimeKey = "dec_buf_rt";
        private const string TreasuryKey = "tr";
        private const string GrowthKey = "gr";

        /// <summary>
        /// LoadJson rejects any input that lacks a key listed here. A key added here but not
        /// written by GenerateCityStateJson would make every save unloadable.
        /// </summary>
        private readonly string[] AllUserCityStateJsonKeys = new string[] {
            PopulationKey,
            YearKey,
            MonthKey,
            CarbonRateKey,
            RemainMonthRefreshTimeKey,
            RemainingNewsCooldownKey,
            RemainOverPopCountdownTimeKey,
            PrevCarbonRateKey,
            PrevPopulationKey,
            PrevCarbonEmissionKey,
            PopulationDecimalKey,
            AccumulatedCarbonEmissionKey,
            CurrentPopulationRangeKey,
            CurrentCarbonEmissionRangeKey,
            CurrentClimateIntensityKey,
            CurrentSeasonKey,
            HighestCarbonEmissionRangeKey,
            HighestPopulationKey,
            SentRemoveStructureNewsKey,
            ElapsedMonthsKey,
            ElapsedTimeKey,
            MadeDecisionsListKey,
            IsEmergencyStateKey,
            IsOverPopStateKey,
            CurrentOverPopLevelKey,
            MadeDecisionsCountKey,
            HighestDecisionGroupIdKey,
            FirstEmergencyStateKey,
            PostBuildDecisionBufferRemainTimeKey,
            TreasuryKey,
            GrowthKey,
        };

        public event PropertyChangedEventHandler PropertyChanged;

        public long Population
        {
            get { return this._population; }
            // CarbonEmission is derived from Population, so both names are raised whenever the
            // population changes.
            set 
            {
                this._population = value;
                this.RaisePropertyChanged("Population", this.PropertyChanged);
                this.RaisePropertyChanged("CarbonEmission", this.PropertyChanged);
            }
        }

        /// <summary>
        /// Backing storage for Treasury. Only the public property raises the change event.
        /// </summary>
        private long _treasury { get; set; }
        public long Treasury
        {
            get { return this._treasury; }
            set 
            {
                this._treasury = value;
                this.RaisePropertyChanged("Treasury", this.PropertyChanged);
            }
        }

        private float _growth { get; set; }
        public float Growth
        {
            get { return this._growth; }
            set 
            {
                this._growth = value;
                this.RaisePropertyChanged("Growth", this.PropertyChanged);
            }
        }

        public int Year { get; set; }
        public int Month
        {
            get { return this._month; }
            set 
            {
                this._month = value;
                this.RaisePropertyChanged("Month", this.PropertyChanged);
            }
        }
        public float CarbonRate { get; set; }
        /// <summary>
        /// Computed on each read and never stored. The rate times the population is truncated
        /// toward zero before the accumulated amount is added. Example: rate 0.5 and population
        /// 1001 give 500.5, truncated to 500; with 20 accumulated the result is 520.
        /// </summary>
        public long CarbonEmission
        {
            get
            {
                return (long)(this.CarbonRate * this.Population) + this.AccumulatedCarbonEmission;
            }
        }
        public int RemainMonthRefreshTime { get; set; }
        public int RemainPopulationRefreshTime { get; set; }
        public float PrevCarbonRate { get; set; }
        public long PrevPopulation { get; set; }
        public long PrevCarbonEmission { get; set; }
        /// <summary>
        /// The change since the previous emission, relative to the current one. Example: current
        /// 520 and previous 400 give 120 / 520 = 0.23.
        /// </summary>
        public float DeltaCarbonEmission 
        { 
            // Without this guard, dividing by zero would give NaN or infinity. The result is
            // negative when emission has fallen since PrevCarbonEmission was recorded.
            get 
            {
                if (this.CarbonEmission == 0)
                {
                    return 0;
                }
                return (float)(this.CarbonEmission - this.PrevCarbonEmission) / (this.CarbonEmission);
            } 
        }
        /// <summary>
        /// Negative when the population shrank since PrevPopulation was recorded.
        /// </summary>
        public long DeltaPopulation
        { 
            get 
            {
                return this.Population - this.PrevPopulation;
            } 
        }
        public int ElapsedMonths 
        { 
            get 
            {
                return this._elapsedMonths;
            }
            set
            {
                this._elapsedMonths = value;
                this.RaisePropertyChanged("ElapsedMonths", this.PropertyChanged);
            }
        }
        public int ElapsedYears 
        { 
            get 
            {
                // Integer division: 25 elapsed months give 2 years.
                return this.ElapsedMonths / 12;
            }
        }
        public float PopulationDecimal { get; set; }
        public long AccumulatedCarbonEmission 
        { 
            get 
            {
                return this._accumulatedCarbonEmission;
            }
            // Keeps the total CarbonEmission from going below zero. If the new accumulated value
            // would make it negative, the shortfall is added back, so the total lands on exactly
            // 0. Example: rate times population gives 100 and the value is -150, so emission would
            // be -50; accumulated becomes -150 - (-50) = -100, and emission becomes 0.
            set
            {
                this._accumulatedCarbonEmission = value;
                if (this.CarbonEmission < 0) 
                {
                    this._accumulatedCarbonEmission -= this.CarbonEmission;
                }
                this.RaisePropertyChanged("CarbonEmission", this.PropertyChanged);
            }
        }
        public long CurrentPopulationRange { get; set; }
        public long CurrentCarbonEmissionRange { get; set; }
        public int CurrentClimateIntensity { get; set; }
        public long HighestCarbonEmissionRange { get; set; }
        public long HighestPopulation { get; set; }
        public int RemainingNewsCooldown { get; set; }
        public bool SentRemoveStructureNews { get; set; }
        public Season.SeasonEnum CurrentSeason
        {
            get { return this._currentSeason; }
            set 
            {
                this._currentSeason = value;
                this.RaisePropertyChanged("CurrentSeason", this.PropertyChanged);
            }
        }
        public float ElapsedTime { get; set; }
        /// <summary>
        /// A null assigned through the setter is replaced by a fresh empty list on the next read.
        /// </summary>
        public List<int> MadeDecisionsList 
        {
            get
            {
                if (this._madeDecisionList == null)
                {
                    this._madeDecisionList = new List<int>();
                }
                return this._madeDecisionList;
            }
            set
            {
                this._madeDecisionList = value;
            }
        }
        public bool IsEmergencyState { get; set; }
        public bool IsOverPopState { get; set; }
        public int RemainOverPopCountdownTime { get; set; }
        public int CurrentOverPopLevel { get; set; }
        public int MadeDecisionsCount { get; set; }
        public int HighestDecisionGroupId { get; set; }
        public bool FirstEmergencyState { get; set; }
        public int PostBuildDecisionBufferRemainTime { get; set; }

        /// <summary>
        /// Builds a dictionary with one entry per key and serializes it. Dictionary.Add throws on a
        /// repeated key, so each key may appear only once. The season is stored as its integer
        /// value. The decision list is read through its getter, so it is written as an array, empty
        /// rather than null.
        /// </summary>
        public string GenerateCityStateJson()
        {
            Dictionary<string, object> root = new Dictionary<string, object>();
                 
            root.Add(PopulationKey, this.Population);
            root.Add(TreasuryKey, this.Treasury);
            root.Add(GrowthKey, this.Growth);
            root.Add(YearKey, this.Year);
            root.Add(MonthKey, this.Month);
            root.Add(RemainMonthRefreshTimeKey, this.RemainMonthRefreshTime);
            root.Add(RemainingNewsCooldownKey, this.RemainingNewsCooldown);
            root.Add(RemainOverPopCountdownTimeKey, this.RemainOverPopCountdownTime);
            root.Add(CarbonRateKey, this.CarbonRate);
            root.Add(PrevCarbonRateKey, this.PrevCarbonRate);
            root.Add(PrevPopulationKey, this.PrevPopulation);
            root.Add(PrevCarbonEmissionKey, this.PrevCarbonEmission);
            root.Add(PopulationDecimalKey, this.PopulationDecimal);
            root.Add(AccumulatedCarbonEmissionKey, this.AccumulatedCarbonEmission);
            root.Add(CurrentPopulationRangeKey, this.CurrentPopulationRange);
            root.Add(CurrentCarbonEmissionRangeKey, this.CurrentCarbonEmissionRange);
            root.Add(CurrentClimateIntensityKey, this.CurrentClimateIntensity);
            root.Add(CurrentSeasonKey, (int)this.CurrentSeason);
            root.Add(HighestCarbonEmissionRangeKey, this.HighestCarbonEmissionRange);
            root.Add(HighestPopulationKey, this.HighestPopulation);
            root.Add(SentRemoveStructureNewsKey, this.SentRemoveStructureNews);
            root.Add(ElapsedMonthsKey, this.ElapsedMonths);
            root.Add(ElapsedTimeKey, this.ElapsedTime);
            root.Add(MadeDecisionsListKey, this.MadeDecisionsList);
            root.Add(IsEmergencyStateKey, this.IsEmergencyState);
            root.Add(IsOverPopStateKey, this.IsOverPopState);
            root.Add(CurrentOverPopLevelKey, this.CurrentOverPopLevel);
            root.Add(MadeDecisionsCountKey, this.MadeDecisionsCount);
            root.Add(HighestDecisionGroupIdKey, this.HighestDecisionGroupId);
            root.Add(FirstEmergencyStateKey, this.FirstEmergencyState);
            root.Add(PostBuildDecisionBufferRemainTimeKey, this.PostBuildDecisionBufferRemainTime);
            
            return Json.Serialize(root);
        }

        /// <summary>
        /// Returns false without touching any property when the text is not a JSON object or a key
        /// is missing. After those checks, the values are assigned one by one. A value that fails
        /// to parse throws part-way, leaving the earlier properties already overwritten.
        /// </summary>
        public bool LoadJson(string json) 
        {
            Dictionary<string, object> o = Json.Deserialize(json) as Dictionary<string, object>;
            if (o == null)
            {
                LogService.LogError("UserCityStateJson deserialized fail, data is null");
                return false;
            }

            foreach (var key in this.AllUserCityStateJsonKeys)
            {
                if (!o.ContainsKey(key))
                {
                    LogService.LogError(string.Format("UserCityStateJson key missing: {0}", key));
                    return false;
                }
            }

            // Each value is parsed from its string form, which accepts whichever numeric type the
            // deserializer produced for it.
            this.Population = long.Parse(o[PopulationKey].ToString());
            this.Treasury = long.Parse(o[TreasuryKey].ToString());
            this.Growth = float.Parse(o[GrowthKey].ToString());
            this.Year = int.Parse(o[YearKey].ToString());
            this.Month = int.Parse(o[MonthKey].ToString());
            this.RemainMonthRefreshTime = int.Parse(o[RemainMonthRefreshTimeKey].ToString());
            this.RemainingNewsCooldown = int.Parse(o[RemainingNewsCooldownKey].ToString());
            this.RemainOverPopCountdownTime = int.Parse(o[RemainOverPopCountdownTimeKey].ToString());
            this.CarbonRate = float.Parse(o[CarbonRateKey].ToString());
            this.PrevCarbonRate = float.Parse(o[PrevCarbonRateKey].ToString());
            this.PrevPopulation = long.Parse(o[PrevPopulationKey].ToString());
            this.PrevCarbonEmission = long.Parse(o[PrevCarbonEmissionKey].ToString());
            this.PopulationDecimal = float.Parse(o[PopulationDecimalKey].ToString());
            // Assigned after Population and CarbonRate, so the non-negative clamp in this setter
            // works on the loaded values rather than the previous ones.
            this.AccumulatedCarbonEmission = long.Parse(o[AccumulatedCarbonEmissionKey].ToString());
            this.CurrentPopulationRange = long.Parse(o[CurrentPopulationRangeKey].ToString());
            this.CurrentCarbonEmissionRange = long.Parse(o[CurrentCarbonEmissionRangeKey].ToString());
            this.CurrentClimateIntensity = int.Parse(o[CurrentClimateIntensityKey].ToString());
            // The integer is cast back to the enum without a range check.
            this.CurrentSeason = (Season.SeasonEnum)int.Parse(o[CurrentSeasonKey].ToString());
            this.HighestCarbonEmissionRange = long.Parse(o[HighestCarbonEmissionRangeKey].ToString());
            this.HighestPopulation = long.Parse(o[HighestPopulationKey].ToString());
            // bool.Parse ignores case, so it accepts the "True"/"False" text of a boxed bool as
            // well as JSON's lowercase literals.
            this.SentRemoveStructureNews = bool.Parse(o[SentRemoveStructureNewsKey].ToString());
            this.ElapsedMonths = int.Parse(o[ElapsedMonthsKey].ToString());
            this.ElapsedTime = float.Parse(o[ElapsedTimeKey].ToString());
            // Expects a JSON array; each element is converted to int through its string form, and
            // the result is a new list.
            this.MadeDecisionsList = (o[MadeDecisionsListKey] as List<object>).Select(x => int.Parse(x.ToString())).ToList();
            this.IsEmergencyState = bool.Parse(o[IsEmergencyStateKey].ToString());
            this.IsOverPopState = bool.Parse(o[IsOverPopStateKey].ToString());
            this.CurrentOverPopLevel = int.Parse(o[CurrentOverPopLevelKey].ToString());
            this.MadeDecisionsCount = int.Parse(o[MadeDecisionsCountKey].ToString());
            this.HighestDecisionGroupId = int.Parse(o[HighestDecisionGroupIdKey].ToString());
            this.FirstEmergencyState = bool.Parse(o[FirstEmergencyStateKey].ToString());
            this.PostBuildDecisionBufferRemainTime = int.Parse(o[PostBuildDecisionBufferRemainTimeKey].ToString());

            return true;
        }
    }
}
