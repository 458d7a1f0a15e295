/*
 * A headline made of a type string and an Amount that raises PropertyChanged on every set.
 * NewsHeadlineType supplies the type strings; its population, overpopulation, carbon and
 * building-cost values equal those in NewsType.
 */
using System;
using RED.Service;
using System.ComponentModel;

namespace RED.Models
{
    public class UserNewsHeadline : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public UserNewsHeadline()
        {
        }

        long _amount;
        public long Amount
        {
            get {
                return _amount;
            }
            // Raises the event even when the value is unchanged.
            set {
                _amount = value;
                this.RaisePropertyChanged("Amount", PropertyChanged);
            }
        }
        
        public string Type { get; set; }
    }

    public class NewsHeadlineType
    {
        public const string Population = "Population";
        public const string OverPopulation = "Overpopulation";
        public const string CarbonLevel = "CarbonLevel";
        public const string BuildingCost = "BuildingCost";
        public const string Generic = "Generic";
    }
}
