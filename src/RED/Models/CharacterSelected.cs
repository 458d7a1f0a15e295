/*
 * Holds the selected character and a pending animation request, and announces both through
 * PropertyChanged. PlayAnimation stores the animation index, loop flag and callback before it
 * raises TriggerAnimation, so listeners can read AnimIndex, Loop and CB when they are notified.
 */
using UnityEngine;
using System.ComponentModel;
using System;

namespace RED.Models
{
	public class CharacterSelected : INotifyPropertyChanged, ICharacterSelected, ICharacterAnimationControl
	{

		/// <summary>
		/// Character type ids of the three advisers, as the UI names them.
		/// </summary>
		public const int ScientistCard = 1;
		/// <summary>
		/// These values equal CharacterType.ScientistId, CapitalistId and CitizenId.
		/// </summary>
		public const int CapitalistCard = 2;
		public const int CitizenCard = 3;

		#region Member

		private bool _triggerAnimation = false;
		private int _characterId;
		private System.Action _cb;
		private bool _loop;
		private CharacterAnimationIndex _animIndex;

		#endregion

		#region Event

		public event PropertyChangedEventHandler PropertyChanged;

		#endregion

		public CharacterSelected() {}

		#region Getter/Setter

		public bool TriggerAnimation
		{
			get
			{
				return _triggerAnimation;
			}
			// Raises on every assignment without comparing values, so each PlayAnimation call
			// notifies even while the flag is already true.
			private set
			{
				_triggerAnimation = value;
				PropertyChangedExtensions.RaisePropertyChanged(this, "TriggerAnimation", PropertyChanged);
			}
		}

		public void SetCharacterId(int characterId)
		{
			this.CharacterId = characterId;
		}

		public int CharacterId
		{
			get
			{
				return _characterId;
			}
			// Setting the same id again returns early and raises nothing.
			private set
			{
				if (_characterId == value)
				{
					return;
				}

				_characterId = value;
				PropertyChangedExtensions.RaisePropertyChanged(this, "CharacterId", PropertyChanged);
			}
		}

		public System.Action CB
		{
			get
			{
				return _cb;
			}
		}

		public bool Loop 
		{
			get
			{
				return _loop;
			}
		}
		public CharacterAnimationIndex AnimIndex
		{
			get
			{
				return _animIndex;
			}
		}
		#endregion

		/// <summary>
		/// These fields must be assigned before TriggerAnimation, because its setter raises the
		/// notification that readers act on.
		/// </summary>
		public void PlayAnimation(CharacterAnimationIndex animIndex, bool loop = true, System.Action cb = null)
		{

			_animIndex = animIndex;
			_loop = loop;
			_cb = cb;

			TriggerAnimation = true;

		}

	}



}
