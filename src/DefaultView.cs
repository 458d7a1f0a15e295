/*
 * Base for UI views. It holds an injected IViewManager and exposes its services and managers to
 * subclasses, with empty virtual lifecycle hooks (Init, OnEnterView, OnLeaveView, Back) that views
 * override. SetViewManager must be called first: SoundManager and CacheManager dereference the
 * manager directly, while UserDataService and EffectManager return null without it.
 */
using System.Collections.Generic;
using UnityEngine;
using RED.Service;
using RED.Models;
using UnityEngine.UI;

public class DefaultView : DisposableMono {

    public const string UITreasuryUnitKey = "UI_Treasury_Unit";
    public const long MAX_GEM_DISPLAY = 99999;
    public const string RewardInfoNotifyPrefKey = "RewardInfoNotify";

    /// <summary>
    /// Color channels are given in 0–255 and divided by 255, giving Unity's 0–1 range. For example,
    /// 202/255 ≈ 0.79.
    /// </summary>
    public readonly Color BlueOutlineColor = new Color(46f, 111f, 202f, 255f) / 255f;
    public readonly Color GreyOutlineColor = new Color(75f, 80f, 96f, 255f) / 255f;
    public readonly Color RedOutlineColor = new Color(194f, 17f, 46f, 255f) / 255f;

    public TranslateTextObject[] TranslateTextList;

    private IViewManager  _viewManager;

    /// <summary>
    /// Entries whose text is null are skipped, and nothing is translated until a UserDataService
    /// exists.
    /// </summary>
    public virtual void UpdateTranslateText()
    {
        foreach (var translateObject in TranslateTextList)
        {
            if (translateObject.TranslateText != null && UserDataService != null)
            {
                translateObject.TranslateText.text = UserDataService.GetTranslatedText(translateObject.TextKey);
            }    
        }
    }

    public void SetViewManager(IViewManager viewManager)
    {
        _viewManager = viewManager;
    }

    protected IViewManager ViewManager
    {
        get
        {
            return _viewManager;
        }
    }

    protected ISoundManager SoundManager
    {
        get
        {
            return _viewManager.SoundManager;
        }
    }

    protected ICacheManager CacheManager
    {
        get
        {
            return _viewManager.CacheManager;
        }
    }

    public virtual void Init()
    {
    }

    public virtual void OnEnterView(Dictionary<string, object> param = null)
    {
        
    }

    public virtual void OnLeaveView()
    {
        
    }

    public virtual IUserDataService UserDataService
    {
        get
        {
            if (_viewManager != null)
            {
                return _viewManager.UserDataService;
            }
            return null;
        }
    }

    public virtual IEffectManager EffectManager
    {
        get
        {
            if (_viewManager != null)
            {
                return _viewManager.EffectManager;
            }
            return null;
        }
    }

    /// <summary>
    /// Gem counts above 99999 are capped for display, so 123456 shows as "99,999". Without a view
    /// manager the result is "0".
    /// </summary>
    public string GetUserGemDisplay()
    {
        if (_viewManager != null)
        {
            long gemCount = _viewManager.UserDataService.GetUserData().GetGem();
            if(gemCount > MAX_GEM_DISPLAY)
            {
                gemCount = MAX_GEM_DISPLAY;
            }
            return string.Format("{0:n0}", gemCount);
        }
        return "0";
    }

    public virtual void Back()
    {
        
    }
}
