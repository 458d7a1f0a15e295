/*
 * Runs the gacha screen. Entering the view resets the scene and buttons. Starting a spin plays a
 * tween, then a chain of Spine animations linked through animation-state callbacks, and after a
 * fixed delay resolves the spin and shows the reward popup. _isPlaying is set when a spin begins
 * and cleared by UpdateGachaUI or by the End event of gacha_end; while it is true, the spin,
 * navigation and back handlers do nothing. A coroutine refreshes the free-spin countdown each
 * second until the free button becomes interactable, and two looping DOTween sequences pulse the
 * buttons.
 */
using System.Collections;
using DG.Tweening;
using RED;
using RED.Service;
using Spine;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public class GachaView : DefaultView
{
	public SkeletonGraphic Ground;
	public SkeletonGraphic Gachapon;
	public SkeletonGraphic Bird;
	public Text TextGem;
	public Text TextGachaValue;
	public Text TextDisableGachaValue;
	public Button BtnGacha;
	public Image ImageGachaBlock;
	public GameObject UIContainer;
	public Button BtnFreeGacha;
	public Text TextFreeGachaCountDown;
	public Image ImageFreeGachaBlock;
	public Image ImageVideoIcon;
	public Image ImageTopBlack;
	public Image ImageBottomBlack;
	public UIAnimation UIAnimation;
	public RectTransform BtnGachaRoot;
	public RectTransform BtnFreeGachaRoot;

	/// <summary>
	/// Looping pulse sequences are kept so the Stop methods can kill them and the Start methods can
	/// skip making a second one while one still plays.
	/// </summary>
	private Sequence _seqGachaRoot;
	private Sequence _seqFreeGachaRoot;
	/// <summary>
	/// These are the start and end values: UpdateGachaUI restores the start values and Gacha tweens
	/// toward the end values. The black bars grow from 34 to 200 high and the ground moves from y
	/// -291 to -311.
	/// </summary>
	private const float InitBlackHeight = 34f;
	private const float TargetBlackHeight = 200f;
	private const float InitGroundY = -291f;
	private const float TargetGroundY = -311f;
	private const float InitBtnGacha = -260f;
	private const float InitBtnFreeGacha = -356f;
	private const string BirdIdle = "idle";
	private const string BirdPressButton = "press_button";
	private const string BirdReady = "ready";
	private const string GachaStart = "gacha_start";
	private const string GachaEnd = "gacha_end";
	private const string GroundIdle = "idle";
	private IStatService StatService;

	/// <summary>
	/// Makes sure the animation-state handlers are subscribed only once; without it each extra Init
	/// would add another handler and every callback would fire again.
	/// </summary>
	private bool _init;
	private Coroutine _freeSpinCountDown;
	/// <summary>
	/// Counts completed loops of the ready animation so the intro sound replays on every second
	/// loop; UpdateGachaUI resets it to 0.
	/// </summary>
	private int _birdCompleteCount;
	private bool _isPlaying;
	/// <summary>
	/// Set by Gacha so that ShowGachaPopup, which runs seconds later, knows whether to request a
	/// free spin and restart the countdown.
	/// </summary>
	private bool _isFree;

	public override void Init()
	{
		base.Init();

		if (!_init)
		{
			Bird.AnimationState.Start += StartBirdAnimation;
			Bird.AnimationState.End += FinishBirdAnimation;
			Bird.AnimationState.Complete += CompleteBirdAnimation;
			Gachapon.AnimationState.End += FinishGachaAnimation;
			// A default mix of 0 makes the gachapon switch animations at once, with no crossfade.
			Gachapon.AnimationState.Data.DefaultMix = 0;
			StatService = UserDataService.GetStatService();

			_init = true;
		}
	}

	private void StartFreeSpinCountDown()
	{
		// Stopping first means at most one countdown coroutine ticks at a time.
		StopFreeSpinCountDown();

		// Runs once right away so the text and button are correct before the first one-second
		// tick; the coroutine starts only if time remains.
		UpdateFreeSpin();
		if (UserDataService.GetUserData().FreeSpinCountDown > 0)
		{
			_freeSpinCountDown = StartCoroutine(FreeSprinCountDown());
		}
	}

	private void StopFreeSpinCountDown()
	{
		if (_freeSpinCountDown != null)
		{
			StopCoroutine(_freeSpinCountDown);
		}
		_freeSpinCountDown = null;
	}

	private IEnumerator FreeSprinCountDown()
	{
		// The loop ends once UpdateFreeSpin finds no time left and makes the button interactable;
		// in that case UpdateFreeSpin also stops this coroutine itself.
		while (!BtnFreeGacha.interactable)
		{
			UpdateFreeSpin();

			yield return new WaitForSeconds(1);
		}
	}

	private void UpdateFreeSpin()
	{
		if (UserDataService.GetUserData().FreeSpinCountDown > 0)
		{
			TextFreeGachaCountDown.text = (Converters.ShowNoUnitTimerText((int)UserDataService.GetUserData().FreeSpinCountDown, 3, false));
			// This check makes the disable-and-stop-pulse step happen only on the change from
			// available to waiting, not on every tick.
			if (BtnFreeGacha.interactable)
			{
				BtnFreeGacha.interactable = false;
				ImageFreeGachaBlock.gameObject.SetActive(true);
				StopFreeGachaBtnBulgeAnimation();
			}
		}
		else
		{
			StopFreeSpinCountDown();
			BtnFreeGacha.interactable = true;
			ImageFreeGachaBlock.gameObject.SetActive(false);
			// The video icon shows only for non-paying users, who must watch an ad in
			// OnBtnFreeGachaClick; paying users spin directly.
			ImageVideoIcon.gameObject.SetActive(!UserDataService.GetStatService().IsPayUser());
			StartFreeGachaBtnBulgeAnimation();
		}
	}

	public override void OnEnterView(System.Collections.Generic.Dictionary<string, object> param = null)
	{
		base.OnEnterView(param);

		UpdateGachaUI();
		StartFreeSpinCountDown();

		this.SoundManager.PlayGachaIntroBgm();

		UpdateTranslateText();

		this.UIAnimation.PlayShowAnimation();

		// UpdateFreeSpin already starts this pulse when no time remains; a second call returns
		// early because the sequence is playing, so no loop is stacked.
		if (UserDataService.GetUserData().FreeSpinCountDown <= 0)
		{
			StartFreeGachaBtnBulgeAnimation();
		}

		StartGachaBtnBulgeAnimation();
	}

	/// <summary>
	/// Puts every element that Gacha tweens back to its start state, shows the UI again and clears
	/// _isPlaying so a new spin can begin.
	/// </summary>
	private void UpdateGachaUI()
	{
		ImageTopBlack.color = new Color(1, 1, 1, 0);
		ImageTopBlack.rectTransform.SetHeight(InitBlackHeight);
		ImageBottomBlack.color = new Color(1, 1, 1, 0);
		ImageBottomBlack.rectTransform.SetHeight(InitBlackHeight);
		BtnGachaRoot.GetComponent<RectTransform>().anchoredPosition = new Vector2(BtnGachaRoot.GetComponent<RectTransform>().anchoredPosition.x, InitBtnGacha);
		BtnFreeGachaRoot.GetComponent<RectTransform>().anchoredPosition = new Vector2(BtnFreeGachaRoot.GetComponent<RectTransform>().anchoredPosition.x, InitBtnFreeGacha);
		Ground.rectTransform.anchoredPosition = new Vector2(Ground.rectTransform.anchoredPosition.x, InitGroundY);
		UIContainer.SetActive(true);
		Ground.AnimationState.SetAnimation(0, GroundIdle, true);
		Gachapon.AnimationState.SetEmptyAnimation(0, 0);
		TextGem.text = GetUserGemDisplay();
		TextDisableGachaValue.text = TextGachaValue.text = UserDataService.GeneralConfig.GachaTicketRequirement.ToString();
		BtnGacha.interactable = true;
		ImageGachaBlock.gameObject.SetActive(false);

		// If the player can afford a spin, the bird plays idle once with the looping ready
		// animation queued after it; otherwise it loops idle.
		if (UserDataService.CanSpend(Currency.Gem, UserDataService.GeneralConfig.GachaTicketRequirement))
		{
			Bird.AnimationState.SetAnimation(0, BirdIdle, false).TrackEnd = float.MaxValue;
			Bird.AnimationState.AddAnimation(0, BirdReady, true, 0);
		}
		else
		{
			Bird.AnimationState.SetAnimation(0, BirdIdle, true);
		}
		_isPlaying = false;
		_birdCompleteCount = 0;
	}

	private void StartBirdAnimation(TrackEntry entry)
	{
		if (entry.animation.Name == BirdReady)
		{
			this.SoundManager.PlayBirdIntro();
		}
	}

	/// <summary>
	/// Complete fires at the end of each loop, so with the count the intro sound plays after loops
	/// 2, 4, 6 and so on. When press_button completes, the bird is cleared and the gachapon plays
	/// gacha_start then gacha_end.
	/// </summary>
	private void CompleteBirdAnimation(TrackEntry entry)
	{
		if (entry.animation.Name == BirdReady)
		{
			_birdCompleteCount += 1;
			if (_birdCompleteCount % 2 == 0)
			{
				this.SoundManager.PlayBirdIntro();
			}
		}
		else if (entry.Animation.Name == BirdPressButton)
		{
			Bird.AnimationState.SetEmptyAnimation(0, 0);
			Gachapon.AnimationState.SetAnimation(0, GachaStart, false).TrackEnd = float.MaxValue;
			Gachapon.AnimationState.AddAnimation(0, GachaEnd, false, 0);
			this.SoundManager.PlayGachaReward();
		}
	}

	private void FinishBirdAnimation(TrackEntry entry)
	{
	}

	/// <summary>
	/// End fires when the entry stops being applied, for example when UpdateGachaUI or OnLeaveView
	/// sets an empty animation, and that clears _isPlaying.
	/// </summary>
	private void FinishGachaAnimation(TrackEntry entry)
	{
		if (entry.Animation.Name == GachaEnd)
		{
			_isPlaying = false;
		}
	}

	public void OnBtnGachaClick()
	{
		if (UIAnimation.IsPlaying || _isPlaying)
		{
			return;
		}

		// When gems are short, the popup's callback reruns UpdateGachaUI so the gem text and bird
		// state match the current balance.
		if (UserDataService.CanSpend(Currency.Gem, UserDataService.GeneralConfig.GachaTicketRequirement))
		{
			Gacha();
		}
		else
		{
			ViewManager.ShowNotEnoughGemPopup(false, () =>
			{
				UpdateGachaUI();
			});
		}
	}

	public void OnBtnFreeGachaClick()
	{
		if (UIAnimation.IsPlaying || _isPlaying)
		{
			return;
		}


		var adStatus = new AdStatus();
		// Paying users spin at once. Others need an available ad: its callback only marks adStatus
		// finished, and the video-finish popup's callback starts the free spin. With no ad, the
		// popup's callback does nothing.
		if (UserDataService.GetStatService().IsPayUser())
		{
			Gacha(true);
		}
		else
		{
			if (ViewManager.AdsService.HasAds("FreeSpin"))
			{
				StatService.LogStat(StatType.ironsource_ad_start);
				ViewManager.AdsService.PlayAd("FreeSpin", (bool success) =>
				{
					adStatus.HasAdFinished = true;
					StatService.LogStat(StatType.ironsource_ad_finish);
				});
				ViewManager.ShowVideoFinishPopup(adStatus, (Popup.CallBackIndex index) =>
				{
					Gacha(true);
				});
			}
			else
			{
				ViewManager.ShowNoVideoPopup((Popup.CallBackIndex ans) =>
				{

				});
			}
		}

	}

	private void Gacha(bool free = false)
	{
		// A call made while a spin runs is ignored.
		if (!_isPlaying)
		{
			_isFree = free;

			// Only the paid button is disabled here; the free button is blocked by _isPlaying in
			// its handler.
			BtnGacha.interactable = false;
			ImageGachaBlock.gameObject.SetActive(true);
			_isPlaying = true;

			// Every tween inserted at 0 runs in parallel for 0.5 s. The buttons slide down 250
			// units, from -260 to -510 and from -356 to -606. The bars fade in and grow to 210 in
			// 0.4 s, then settle to 200 in the last 0.1 s.
			float fadeDuration = .5f;
			float posOffset = -250;
			var seq = DOTween.Sequence();
			seq.Insert(0, BtnGachaRoot.GetComponent<RectTransform>().DOLocalMoveY(InitBtnGacha + posOffset, fadeDuration));
			seq.Insert(0, BtnFreeGachaRoot.GetComponent<RectTransform>().DOLocalMoveY(InitBtnFreeGacha + posOffset, fadeDuration));
			seq.Insert(0, ImageTopBlack.DOFade(1, fadeDuration));
			seq.Insert(0, ImageBottomBlack.DOFade(1, fadeDuration));
			seq.Insert(0, DOTween.To(() => ImageTopBlack.rectTransform.GetHeight(), x => ImageTopBlack.rectTransform.SetHeight(x), TargetBlackHeight + 10, fadeDuration - .1f));
			seq.Insert(0, DOTween.To(() => ImageBottomBlack.rectTransform.GetHeight(), x => ImageBottomBlack.rectTransform.SetHeight(x), TargetBlackHeight + 10, fadeDuration - .1f));
			seq.Insert(fadeDuration - .1f, DOTween.To(() => ImageTopBlack.rectTransform.GetHeight(), x => ImageTopBlack.rectTransform.SetHeight(x), TargetBlackHeight, .1f));
			seq.Insert(fadeDuration - .1f, DOTween.To(() => ImageBottomBlack.rectTransform.GetHeight(), x => ImageBottomBlack.rectTransform.SetHeight(x), TargetBlackHeight, .1f));
			seq.Insert(0, (Ground.rectTransform.DOLocalMoveY(TargetGroundY, fadeDuration)));
			// When the sequence ends, the bird presses the button. The completion of that
			// animation, in CompleteBirdAnimation, then starts the gachapon, while the popup
			// coroutine counts down in parallel.
			seq.OnComplete(() =>
			{
				Bird.AnimationState.SetAnimation(0, BirdPressButton, false).TrackEnd = float.MaxValue;
				this.SoundManager.PlayBirdButton();
				this.SoundManager.PlayGachaMainBgm();
				UIContainer.SetActive(false);

				StartCoroutine(ShowGachaPopup());
			});
		}
	}

	private IEnumerator ShowGachaPopup()
	{
		//1.8 + .6 + 3 + 0
		yield return new WaitForSeconds(5.4f);

		// The spin is resolved by the service only after the wait, so the result is drawn when the
		// animation has played.
		var gachaService = UserDataService.GetGachaService();
		Category category;
		int reward;
		bool dup;
		int dupReward;
		Currency dupCurrency;

		// With cheats enabled in the application details, CheatGachaWithSequence replaces Gacha
		// and fills the same out values; if either returns false, no popup is shown.
		if (REDApplicationDetails.CurrentDetails.EnableCheat)
		{
			if (gachaService.CheatGachaWithSequence(_isFree, out category, out reward, out dup, out dupReward, out dupCurrency))
			{
				// Closing the popup restores the intro music and the screen, and after a free spin
				// it restarts the countdown display.
				ViewManager.ShowGainItemPopup(category, reward, dup, dupReward, dupCurrency, true, (Popup.CallBackIndex ans) =>
				{
					this.SoundManager.PlayGachaIntroBgm();
					UpdateGachaUI();
					if (_isFree)
					{
						StartFreeSpinCountDown();
					}
				}, true);
			}
		}
		else if (gachaService.Gacha(_isFree, out category, out reward, out dup, out dupReward, out dupCurrency))
		{
			ViewManager.ShowGainItemPopup(category, reward, dup, dupReward, dupCurrency, true, (Popup.CallBackIndex ans) =>
			{
				this.SoundManager.PlayGachaIntroBgm();
				UpdateGachaUI();
				if (_isFree)
				{
					StartFreeSpinCountDown();
				}
			}, true);
		}
	}

	public void OnBtnGoToStoreClick()
	{
		if (UIAnimation.IsPlaying)
		{
			return;
		}

		// Navigation is refused while a spin plays; going to the store also switches to the menu
		// music first.
		if (!_isPlaying)
		{
			this.SoundManager.PlayMenuBgm();
			this.SoundManager.PlayButtonYes();
			ViewManager.GoToStoreView();
		}

	}

	public void OnBtnCloseClick()
	{
		if (UIAnimation.IsPlaying)
		{
			return;
		}

		if (!_isPlaying)
		{
			ViewManager.GoToMenuView();
		}
	}

	public void OnBtnGoToCollection()
	{
		if (UIAnimation.IsPlaying)
		{
			return;
		}

		if (!_isPlaying)
		{
			ViewManager.GoToCollectionCategoryView();
		}
	}

	#region Animation Btn
	/// <summary>
	/// Setting an empty animation on Gachapon ends gacha_end if it is still applied, so
	/// FinishGachaAnimation clears _isPlaying on the way out.
	/// </summary>
	public override void OnLeaveView()
	{
		Ground.AnimationState.SetEmptyAnimation(0, 0);
		Gachapon.AnimationState.SetEmptyAnimation(0, 0);
		Bird.AnimationState.SetEmptyAnimation(0, 0);
		this.SoundManager.StopBirdIntro();
		StopFreeSpinCountDown();
		StopFreeGachaBtnBulgeAnimation();
		StopGachaBtnBulgeAnimation();
		base.OnLeaveView();
	}

	private void StopFreeGachaBtnBulgeAnimation()
	{
		if (_seqFreeGachaRoot != null)
		{
			_seqFreeGachaRoot.Kill();
		}
		// Resetting the scale means a pulse stopped halfway does not leave the button enlarged.
		BtnFreeGachaRoot.localScale = Vector3.one;
	}

	private void StopGachaBtnBulgeAnimation()
	{
		if (_seqGachaRoot != null)
		{
			_seqGachaRoot.Kill();
		}
		BtnGachaRoot.localScale = Vector3.one;
	}

	private void StartFreeGachaBtnBulgeAnimation()
	{
		// Returning when a sequence is already playing keeps repeated calls from stacking loops.
		// Each cycle lasts 1 s: up to 1.05 in 0.5 s, then back to 1, repeating without end.
		if (_seqFreeGachaRoot != null && _seqFreeGachaRoot.IsPlaying())
		{
			return;
		}

		BtnFreeGachaRoot.localScale = Vector3.one;
		_seqFreeGachaRoot = DOTween.Sequence();
		_seqFreeGachaRoot.Insert(0, BtnFreeGachaRoot.DOScale(1.05f, .5f).SetEase(Ease.OutQuad));
		_seqFreeGachaRoot.Insert(0.5f, BtnFreeGachaRoot.DOScale(1f, 0.5f).SetEase(Ease.OutQuad));
		_seqFreeGachaRoot.SetLoops(-1, LoopType.Restart);
		_seqFreeGachaRoot.Play();
	}

	private void StartGachaBtnBulgeAnimation()
	{
		if (_seqGachaRoot != null && _seqGachaRoot.IsPlaying())
		{
			return;
		}

		BtnGachaRoot.localScale = Vector3.one;
		_seqGachaRoot = DOTween.Sequence();
		_seqGachaRoot.Insert(0, BtnGachaRoot.DOScale(1.05f, .5f).SetEase(Ease.OutQuad));
		_seqGachaRoot.Insert(0.5f, BtnGachaRoot.DOScale(1f, 0.5f).SetEase(Ease.OutQuad));
		_seqGachaRoot.SetLoops(-1, LoopType.Restart);
		_seqGachaRoot.Play();
	}
	#endregion

	public override void Back()
	{
		base.Back();

		// base.Back runs first; the same guards as OnBtnCloseClick then decide whether to go to
		// the menu.
		if (UIAnimation.IsPlaying || _isPlaying)
		{
			return;
		}

		OnBtnCloseClick();
	}
}
