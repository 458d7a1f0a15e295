/*
 * Describes one object placed on the map (type, id, level, build cap, sequence, tier, position,
 * timers and rarity) and saves part of it as a flat MiniJSON object. ToJson writes nine fields.
 * LoadJson reads them back, requiring every key only when resuming. Three trigger-effect
 * properties notify listeners of non-zero values. CanBuildBlock decides whether a block of a given
 * eco kind can be placed on this object.
 */
using Melsatra.ISOMap.MiniJSON;
using RED.Service;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace RED.Models
{
    public class UserMapObject : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public const string UserMapObjectIdKey = "map_id";
        public const string ObjectTypeKey = "type";
        public const string ObjectIdKey = "id";
        public const string ObjectLevelKey = "lvl";
        public const string BuildBlockCapKey = "cap";
        public const string SequenceKey = "seq";
        public const string ReleaseCarbonRemainTimeKey = "crt";
        public const string EarnTreasuryRemainTimeKey = "trt";
        public const string RarityKey = "rty";

        /// <summary>
        /// Enforced only when LoadJson is called with isResume set.
        /// </summary>
        readonly string[] AllUserMapObjectJsonKeys = new string[] {
            UserMapObjectIdKey,
            ObjectTypeKey,
            ObjectIdKey,
            ObjectLevelKey,
            BuildBlockCapKey,
            SequenceKey,
            ReleaseCarbonRemainTimeKey,
            EarnTreasuryRemainTimeKey,
            RarityKey
        };

        public int UserMapObjectId { get; set; }
        public MapObjectType ObjectType { get; set; }
        public int ObjectId { get; set; }
        public int ObjectLevel { get; set; }
        public int BuildBlockCap { get; set; }
        public int Sequence { get; set; }
        public int Tier { get; set; }
        public int X { get; set; }
        public int Y { get; set; }
        public int ReleaseCarbonRemainTime { get; set; }
        public int EarnTreasuryRemainTime { get; set; }
        public bool IsEco { get; set; }
        public int PatternType { get; set; }
        public String Rarity { get; set; }

        long _triggerPopulationEffect;
        public long TriggerPopulationEffect
        {
            get
            {
                return _triggerPopulationEffect;
            }
            set
            {
                // A zero assignment is ignored: the previous value stays and no event is raised,
                // so this property cannot be reset to 0. The same holds for the carbon and
                // treasury effects below.
                if (value != 0)
                {
                    _triggerPopulationEffect = value;
                    this.RaisePropertyChanged("TriggerPopulationEffect", PropertyChanged);
                }
            }
        }

        long _triggerCarbonEffect;
        public long TriggerCarbonEffect
        {
            get
            {
                return _triggerCarbonEffect;
            }
            set
            {
                if (value != 0)
                {
                    _triggerCarbonEffect = value;
                    this.RaisePropertyChanged("TriggerCarbonEffect", PropertyChanged);
                }
            }
        }

        long _triggerTreasuryEffect;
        public long TriggerTreasuryEffect
        {
            get
            {
                return _triggerTreasuryEffect;
            }
            set
            {
                if (value != 0)
                {
                    _triggerTreasuryEffect = value;
                    this.RaisePropertyChanged("TriggerTreasuryEffect", PropertyChanged);
                }
            }
        }

        /// <summary>
        /// Tier must be positive. The eco kind must match only when the object has a non-zero
        /// level, so level 0 accepts either kind. A Structure must also be below its cap. Example:
        /// a Structure at level 2 with cap 3 that is eco accepts an eco block; at level 3 it
        /// accepts none.
        /// </summary>
        public bool CanBuildBlock(bool isEco)
        {
            var ecoSpecific = (ObjectLevel != 0) ? (this.IsEco == isEco) : true;
            var buildBlockSpecific = (ObjectType == MapObjectType.Structure) ? ObjectLevel < BuildBlockCap : true;
            return Tier > 0 && ecoSpecific && buildBlockSpecific;
        }

        public string ToJson() {
            Dictionary<string, Object> root = new Dictionary<string, object>();
            root.Add(UserMapObjectIdKey, UserMapObjectId);
            root.Add(ObjectTypeKey, (int)ObjectType);
            root.Add(ObjectIdKey, ObjectId);
            root.Add(ObjectLevelKey, ObjectLevel);
            root.Add(BuildBlockCapKey, BuildBlockCap);
            root.Add(SequenceKey, Sequence);
            root.Add(ReleaseCarbonRemainTimeKey, ReleaseCarbonRemainTime);
            root.Add(EarnTreasuryRemainTimeKey, EarnTreasuryRemainTime);
            root.Add(RarityKey, Rarity);

            return Json.Serialize(root);
        }

        /// <summary>
        /// Without isResume there is no key check. Type, id, level and cap are still read
        /// unconditionally, so a missing one throws. The remaining fields are optional and keep
        /// their current values when their key is absent.
        /// </summary>
        public bool LoadJson(string json, bool isResume = false) {
            Dictionary<string, Object> o = Json.Deserialize(json) as Dictionary<string, object>;
            if(o == null) {
                LogService.LogError(string.Format("UserMapObject deserialized fail, data is null"));
                return false;
            }

            if (isResume)
            {
                foreach (var key in this.AllUserMapObjectJsonKeys)
                {
                    if (!o.ContainsKey(key))
                    {
                        LogService.LogError(string.Format("UserMapObject json load fail, key missing {0}.", key));
                        return false;
                    }
                }
            }

            this.ObjectType = (MapObjectType)int.Parse(o[ObjectTypeKey].ToString());
            this.ObjectId = int.Parse(o[ObjectIdKey].ToString());
            this.ObjectLevel = int.Parse(o[ObjectLevelKey].ToString());
            this.BuildBlockCap = int.Parse(o[BuildBlockCapKey].ToString());

            if (o.ContainsKey(SequenceKey))
                this.Sequence = int.Parse(o[SequenceKey].ToString());

            if (o.ContainsKey(ReleaseCarbonRemainTimeKey))
                this.ReleaseCarbonRemainTime = int.Parse(o[ReleaseCarbonRemainTimeKey].ToString());

            if (o.ContainsKey(EarnTreasuryRemainTimeKey))
                this.EarnTreasuryRemainTime = int.Parse(o[EarnTreasuryRemainTimeKey].ToString());

            // A JSON null leaves Rarity unchanged instead of setting it to null.
            if (o.ContainsKey(RarityKey) && o[RarityKey] != null)
                this.Rarity = o[RarityKey].ToString();

            return true;
        }
    }
}
