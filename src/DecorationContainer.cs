/*
 * Shows the selected decoration's animated model under this object. Init stores the selection and
 * cache, subscribes once to changes of DecorationId and Action, then loads the current decoration.
 * A change of id caches the old model under its key and takes the new one from the cache or from a
 * prefab. A change of Action maps the AnimationIndex to animator calls.
 */
using UnityEngine;
using RED.Models;
using Melsatra;

public class DecorationContainer : DisposableMono
{
	private DecorationAnimator _currentAnimator = null;
	private IDecorationSelected _decorationSelected = null;
	private ICacheManager _cacheManager = null;
	private string _cacheKey = null;
	/// <summary>
	/// Stops a repeated Init from adding the two subscriptions again.
	/// </summary>
	private bool _inited = false;

	public void Init(IDecorationSelected decorationSelected, ICacheManager cacheManager)
	{
		_decorationSelected = decorationSelected;
		_cacheManager = cacheManager;

		if (!_inited)
		{
	        // - weak refrence, "loose subscription" ----
	        AddDisposable(
	            _decorationSelected.Subscribe(
	            () => _decorationSelected.DecorationId, 
	            OnChangeDecorationId
	            )
	        );
	        AddDisposable(
	            _decorationSelected.Subscribe(
	            () => _decorationSelected.Action, 
	            OnChangeDecorationAction
	            )
	        );
	        _inited = true;
		}

		OnChangeDecorationId();
	}

	public void OnChangeDecorationId()
	{
		// remove current
		if (_currentAnimator != null)
		{
            _currentAnimator.Stop();
            _currentAnimator.transform.SetParent(null, false);
            _cacheManager.CacheGameObject(_cacheKey, _currentAnimator.gameObject);
            _currentAnimator = null;
		}
		_cacheKey = string.Empty;

		if (_decorationSelected.DecorationId > 0)
		{
			// Any positive id is used as it is, so 7 gives the key decoration_7 and the prefab
			// path Prefabs/Decoration/Decoration7.
			_cacheKey = string.Format("decoration_{0}", _decorationSelected.DecorationId);
			GameObject go = _cacheManager.GetGameObject(_cacheKey);
			if (go == null)
			{
				string prefebPath = string.Format("Prefabs/Decoration/Decoration{0}", _decorationSelected.DecorationId);
				go = GameObject.Instantiate(Resources.Load(prefebPath)) as GameObject;
				DecorationAnimator animator = go.GetComponent<DecorationAnimator>();
				// Only fresh instances are initialised; cached ones were set up when they were
				// created.
				animator.Init();
			}

			_currentAnimator = go.GetComponent<DecorationAnimator>();
			_currentAnimator.transform.SetParent(transform, false);
			_currentAnimator.Play("idle", true);
		}
	}

	public void OnChangeDecorationAction()
	{
		// Actions that arrive while no decoration is shown, with an id of zero or below, are
		// ignored.
		if (_currentAnimator != null)
		{
			switch(_decorationSelected.Action)
			{
				case DecorationSelected.AnimationIndex.None:
					// None stops the animator but leaves the model in place.
					_currentAnimator.Stop();
					break;
				case DecorationSelected.AnimationIndex.Idle:
					_currentAnimator.Play("idle", true);
					break;
				case DecorationSelected.AnimationIndex.Fart:
					// Fart and Function do not restart while already playing, so a repeated
					// trigger leaves the running clip alone; Happy and Shocking always restart
					// their queue.
					if (_currentAnimator.CurrentAnimation != "fart")
					{
						var animNameQueue = new string[]{ "fart", "idle"};
						_currentAnimator.PlayAnimations(animNameQueue, true);
					}
					break;
				case DecorationSelected.AnimationIndex.Happy:
					var happyAnimNameQueue = new string[]{ "happy", "idle"};
					_currentAnimator.PlayAnimations(happyAnimNameQueue, true);
					break;
				case DecorationSelected.AnimationIndex.Shocking:
					var shockingAnimNameQueue = new string[]{ "shocking", "idle"};
					_currentAnimator.PlayAnimations(shockingAnimNameQueue, true);
					break;
				case DecorationSelected.AnimationIndex.Function:
					if (_currentAnimator.CurrentAnimation != "function")
					{
						var functionAnimNameQueue = new string[]{ "function",  "idle"};
						_currentAnimator.PlayAnimations(functionAnimNameQueue, true);
					}
					break;
			}
		}
	}

}
