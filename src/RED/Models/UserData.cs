/*
 * Keeps the player's saved profile in the user_data table: currencies, city, map and character
 * state as JSON strings, high-score snapshots, sign-out time and tutorial flags. Gem and token
 * balances change through Add and Spend methods, which set the UpdateGem or UpdateToken flag, and
 * each flag assignment calls RaisePropertyChanged with the PropertyChanged event. Spending clamps
 * the balance at zero and saves the row, while adding changes only the in-memory value.
 */
using Melsatra.Data;
using SQLite4Unity3d;
using System;
using System.ComponentModel;
using UnityEngine;

namespace RED.Models
{
    [Table("user_data")]
    public class UserData : INotifyPropertyChanged, IDataAccessObject, IUserData
    {
        [PrimaryKey, AutoIncrement, Column("user_id")]
        public int UserId { get; set; }

        [Column("name")]
        public string Name { get; set; }

        [Column("token")]
        public long Token { get; set; }

        [Column("buffer_token")]
        public long BufferToken { get; set; }

        [Column("gem")]
        public long Gem { get; set; }

        [Column("buffer_gem")]
        public long BufferGem { get; set; }

        [Column("city_state_json")]
        public string CityStateJson { get; set; }

        [Column("map_json_data")]
        public string MapJson { get; set; }

        [Column("character_state_json")]
        public string CharacterStateJson { get; set; }

        [Column("highscore_city_state_json")]
        public string HighScoreCityStateJson { get; set; }

        [Column("highscore_map_json_data")]
        public string HighScoreMapJson { get; set; }

        [Column("highscore_population")]
        public long HighScorePopulation { get; set; }

        [Column("highscore_rank")]
        public int HighScoreRank { get; set; }

        [Column("highscore_months")]
        public int HighScoreMonths { get; set; }

        [Column("sign_out_time")]
        public DateTime SignOutTime { get; set; }

        [Column("tutorial_flags")]
        public long TutorialFlags { get; set; }

        [Column("free_spin_count_down")]
        public double FreeSpinCountDown { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        public void AddGem(long amount)
        {
            // Unlike SpendGem this does not call Save, so the new total persists only after a
            // later Save of this row.
            Gem += amount;
            UpdateGem = true;
        }

        public void AddToken(long amount)
        {
            Token += amount;
            UpdateToken = true;
        }

        public long GetGem()
        {
            return Gem;
        }

        /// <summary>
        /// Inclusive check: spending exactly the whole balance is allowed.
        /// </summary>
        public bool CanSpendGem(long amount)
        {
            return Gem >= amount;
        }

        public void SpendGem(long amount)
        {
            // Clamped after subtracting, so Gem 5 and SpendGem(8) leave 0, and a negative amount
            // raises the balance; the row is saved before the flag is set.
            Gem -= amount;
            if (Gem < 0)
            {
                Gem = 0;
            }
            this.Save();
            UpdateGem = true;
        }

        public long GetToken()
        {
            return Token;
        }

        public bool CanSpendToken(long amount)
        {
            return Token >= amount;
        }

        public void SpendToken(long amount)
        {
            // Same clamp as SpendGem: Token 3 and SpendToken(10) leave 0, then the row is saved
            // and the flag set.
            Token -= amount;
            if (Token < 0)
            {
                Token = 0;
            }
            this.Save();
            UpdateToken = true;
        }

        /// <summary>
        /// Backing field for UpdateGem; the setter calls RaisePropertyChanged on every assignment,
        /// even when the value is unchanged or false.
        /// </summary>
        private bool _updateGem = false;
        public bool UpdateGem
        {
            get
            {
                return _updateGem;
            }
            set
            {
                _updateGem = value;
                this.RaisePropertyChanged("UpdateGem", PropertyChanged);
            }
        }

        /// <summary>
        /// Backing field for UpdateToken, notified on every assignment in the same way as
        /// UpdateGem.
        /// </summary>
        private bool _updateToken = false;
        public bool UpdateToken
        {
            get
            {
                return _updateToken;
            }
            set
            {
                _updateToken = value;
                this.RaisePropertyChanged("UpdateToken", PropertyChanged);
            }
        }

        public string GetName()
        {
            return Name;
        }
    }
}
