/*
 * Shows the selected character's animated model under this object and drives its animations from
 * two subscriptions on an ICharacterSelected. Init stores the selection and cache, subscribes once
 * to changes of CharacterId and TriggerAnimation, then loads the current character. A change of id
 * returns the old model to the ICacheManager under its key and takes the new one from the cache or
 * from a prefab. A trigger maps AnimIndex to animator calls and uses the previous trigger to
 * decide whether to queue a clip or play it at once.
 */
using UnityEngine;
using RED.Models;
using Melsatra;

public class CharacterContainer : DisposableMono
{
	private CharacterAnimator _currentAnimator = null;
	private ICharacterSelected _characterSelected = null;
	private ICacheManager _cacheManager = null;
	/// <summary>
	/// Key the current model was fetched under; it is used again to cache that model when it is
	/// replaced.
	/// </summary>
	private string _cacheKey = null;
	/// <summary>
	/// Keeps a repeated Init from adding the subscriptions a second time; a repeated Init still
	/// replaces both references and reloads the model.
	/// </summary>
	private bool _init = false;

	/// <summary>
	/// AnimIndex of the last trigger handled; after Angry, Happy or Sad, Idle and TooAngryToTalk
	/// are appended to the queue instead of replacing the clip with Play.
	/// </summary>
	private CharacterAnimationIndex _previewAnimationIndex;

	public void Init(ICharacterSelected characterSelected, ICacheManager cacheManager)
	{
		_characterSelected = characterSelected;
		_cacheManager = cacheManager;

		if(!_init)
		{
	        // - weak refrence, "loose subscription" ----
	        AddDisposable(
	            _characterSelected.Subscribe(
	            () => _characterSelected.CharacterId, 
	            OnChangeCharacterId
	            )
	        );

	        AddDisposable(
	            _characterSelected.Subscribe(
	            () => _characterSelected.TriggerAnimation, 
	            OnTriggerPlayAniamtion
	            )
	        );
	        _init = true;
		}

		// Called directly so the model for the current id appears without waiting for a change.
		OnChangeCharacterId();
	}

	public void OnChangeCharacterId()
	{
		// remove current
		if (_currentAnimator != null)
		{
            _currentAnimator.Stop();
            _currentAnimator.transform.SetParent(null, false);
            // Stored under the old key so a later switch back to this character reuses the
            // instance instead of loading the prefab again.
            _cacheManager.CacheGameObject(_cacheKey, _currentAnimator.gameObject);
            _currentAnimator = null;
		}
		_cacheKey = string.Empty;

		if (_characterSelected.CharacterId > 0)
		{
			int characterId = _characterSelected.CharacterId;

			// unknown ids fall back to the default character
			if(characterId != 201 
				&&
			characterId != 101 
				&& 
			characterId != 301 )
			{

			 	characterId = 201;
			}


			// For example id 101 gives the key character_101, while an unlisted id such as 5 has
			// already become 201 and gives character_201.
			_cacheKey = string.Format("character_{0}", characterId);
			GameObject go = _cacheManager.GetGameObject(_cacheKey);
			if (go == null)
			{

				string prefebPath = string.Format("Prefabs/Character/Character{0}", characterId);
				go = GameObject.Instantiate(Resources.Load(prefebPath)) as GameObject;
				CharacterAnimator animator = go.GetComponent<CharacterAnimator>();
				// Init runs only on a fresh instance; a model taken from the cache was set up when
				// it was first created.
				animator.Init();
			}

			_currentAnimator = go.GetComponent<CharacterAnimator>();
			// worldPositionStays false keeps the prefab's local position, rotation and scale
			// relative to this container.
			_currentAnimator.transform.SetParent(transform, false);
			_currentAnimator.Play("idle", true);
		}
	}

	public void OnTriggerPlayAniamtion()
	{
		var callback = _characterSelected.CB;
		switch(_characterSelected.AnimIndex)
		{
			case CharacterAnimationIndex.Idle:
				if (_previewAnimationIndex == CharacterAnimationIndex.Angry || _previewAnimationIndex == CharacterAnimationIndex.Happy || _previewAnimationIndex == CharacterAnimationIndex.Sad)
				{
					_currentAnimator.AppendAnimation("idle", _characterSelected.Loop);
				}
				else
				{
					_currentAnimator.Play("idle", _characterSelected.Loop, callback);
				}
				break;
			case CharacterAnimationIndex.Angry:
			case CharacterAnimationIndex.Happy:
			case CharacterAnimationIndex.Sad:
				// Emotions play as a one-name queue with the flag false, so they ignore Loop and
				// the callback.
				int animationQueueLength = 1;
				var animationQueue = new string[animationQueueLength];
				for (int i = 0; i < animationQueueLength; ++i)
				{
					switch(_characterSelected.AnimIndex)
					{
						case CharacterAnimationIndex.Angry:
							animationQueue[i] = "angry";
							break;
						case CharacterAnimationIndex.Happy:
							animationQueue[i] = "happy";
							break;
						case CharacterAnimationIndex.Sad:
							animationQueue[i] = "sad";
							break;
					}
				}
				_currentAnimator.PlayAnimations(animationQueue, false);
				break;
			case CharacterAnimationIndex.DecisionWaiting:
				var animNameQueue = new string[]{ "decision_start", "decision_waiting"};
				_currentAnimator.PlayAnimations(animNameQueue, true);
				break;
			case CharacterAnimationIndex.Impatient:
				_currentAnimator.Play("impatient", _characterSelected.Loop, callback);
				break;

			case CharacterAnimationIndex.Pitching:
				_currentAnimator.Play("pitching", _characterSelected.Loop, callback);
				break;

			case CharacterAnimationIndex.TooAngryToTalk:
				if (_previewAnimationIndex == CharacterAnimationIndex.Angry || _previewAnimationIndex == CharacterAnimationIndex.Happy || _previewAnimationIndex == CharacterAnimationIndex.Sad)
				{
					_currentAnimator.AppendAnimation("too_angry_to_talk", _characterSelected.Loop);
				}
				else
				{
					_currentAnimator.Play("too_angry_to_talk", _characterSelected.Loop, callback);
				}
				break;
			case CharacterAnimationIndex.TooSadToTalk:
				_currentAnimator.Play("sad", _characterSelected.Loop, callback);
				break;
			case CharacterAnimationIndex.Thinking:
				// Thinking runs only over idle and then queues idle looping; from any other clip
				// this trigger does nothing.
				if(_currentAnimator.CurrentAnimation == "idle")
				{
					_currentAnimator.Play("thinking", _characterSelected.Loop);
					_currentAnimator.AppendAnimation("idle", true);					
				}	
				break;					
		}
		// Updated after every trigger, including indices with no case, so the next Idle checks
		// only the trigger just before it.
		_previewAnimationIndex = _characterSelected.AnimIndex;
	}
}
