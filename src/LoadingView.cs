/*
 * Loading screen that instantiates a sprite atlas prefab from Resources on entry, assigns the
 * static sprites and picks the loading and message texts by saved language or system language. A
 * coroutine then cycles every 0.3 s through four frames of character, pet, grass and hearts, and
 * adds zero to three dots to the loading text. OnLeaveView stops the coroutine, clears the sprite
 * references and destroys the atlas instance, so the atlas exists only between entering and
 * leaving the view.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// 非同步讀取介面
/// </summary>
public class LoadingView : DefaultView
{
    public Image[] ImageCloud; //雲
    public Image[] ImageHeart; //愛心
    public Image ImageMessageBox; //訊息氣泡
    public Image ImageGroud; //草地
    public Image ImageCharacter; //科學家
    public Image ImagePet; //綿羊
    public Image ImageGrass; //草

    public Text TextLoading; //讀取中文字
    public Text TextMessage; //訊息文字

    /// <summary>
    /// Inspector text for each language. Loading strings are the base that dots are added to;
    /// Message strings go into TextMessage.
    /// </summary>
    public string LoadingEN;
    public string LoadingZH;
    public string LoadingCN;
    public string MessageEN;
    public string MessageZH;
    public string MessageCN;

    //讀取文字
    private int _index;

    /// <summary>
    /// _index cycles 0, 1, 2, 3 and back to 0, giving four text states.
    /// </summary>
    private const int MaxDot = 3; // 最大點數 DOT:.

    //總frame
    private const int TotalFrame = 4;

    //目前frame
    private int _currentFrame;

    /// <summary>
    /// Atlas component on the prefab instance created in OnEnterView and parented under this view
    /// until OnLeaveView destroys it.
    /// </summary>
    private SpriteAtlas _spAtlas;

    // 科學家
    private string[] _characterSpriteName = new string[] {"scientist_1", "scientist_2"};

    // 綿羊
    private string[] _petSpriteName = new string[] {"sheep_1", "sheep_2"};

    // 草
    private string[] _grassSpriteName = new string[] {"plant_1", "plant_2"};

    private string _loadingMessage;

    public override void OnEnterView(Dictionary<string, object> param = null)
    {
        // Must run before the sprite lookups below, which all read _spAtlas. Passing false to
        // SetParent keeps the prefab's local transform values.
        var prefab = Instantiate((GameObject) Resources.Load("Atlas/LoadingSprite"));
        prefab.transform.SetParent(this.transform, false);
        _spAtlas = prefab.GetComponent<SpriteAtlas>();

        base.OnEnterView(param);

        _index = 0;
        for (var i = 0; i < ImageCloud.Length; i++)
        {
            // Cloud i uses the name number i + 1, so the first cloud gets "loading_cloud1_summer".
            ImageCloud[i].sprite = _spAtlas.GetSprite(string.Format("loading_cloud{0}_summer", i + 1));
        }

        // Heart sprites are assigned only when there are exactly three hearts; other counts keep
        // their existing sprites, though UpdateFrame still toggles them.
        if (ImageHeart.Length == 3)
        {
            ImageHeart[0].sprite = _spAtlas.GetSprite("heart_1");
            ImageHeart[1].sprite = _spAtlas.GetSprite("heart_2");
            ImageHeart[2].sprite = _spAtlas.GetSprite("heart_2");
        }

        ImageGroud.sprite = _spAtlas.GetSprite("land");
        ImageMessageBox.gameObject.SetActive(false);

        // A saved choice overrides the system language: "ZH" selects the ZH texts, "CH" the CN
        // texts, and any other saved value English.
        if (PlayerPrefs.HasKey(CommonString.Language))
        {
            string language = PlayerPrefs.GetString(CommonString.Language);
            if (language == "ZH")
            {
                _loadingMessage = LoadingZH;
                TextMessage.text = MessageZH;
            }
            else if (language == "CH")
            {
                _loadingMessage = LoadingCN;
                TextMessage.text = MessageCN;
            }
            else
            {
                _loadingMessage = LoadingEN;
                TextMessage.text = MessageEN;
            }
        }
        else if (Application.systemLanguage == SystemLanguage.ChineseTraditional)
        {
            _loadingMessage = LoadingZH;
            TextMessage.text = MessageZH;
        }
        else if (Application.systemLanguage == SystemLanguage.ChineseSimplified)
        {
            _loadingMessage = LoadingCN;
            TextMessage.text = MessageCN;
        }
        else
        {
            _loadingMessage = LoadingEN;
            TextMessage.text = MessageEN;
        }

        // Runs until OnLeaveView calls StopAllCoroutines.
        StartCoroutine(UpdateDot());
    }

    private void UpdateText()
    {
        // The text is rebuilt from the base every time so dots don't pile up; with _index 2 a base
        // of "Loading" becomes "Loading..".
        TextLoading.text = _loadingMessage; //loading 文字
        for (var i = 0; i < _index; i++)
        {
            TextLoading.text += ".";
        }
    }

    /// <summary>
    /// 一邊loading一邊動畫
    /// </summary>
    private IEnumerator UpdateDot()
    {
        // Draws the first frame and text at once, before the first wait.
        _currentFrame = 0;
        UpdateText();
        UpdateFrame();
        while (true)
        {
            yield return new WaitForSeconds(0.3f); //讀取暫停0.3秒
            // Frame and dots advance together every 0.3 s, and both repeat every four ticks, which
            // is 1.2 s.
            _currentFrame++;

            if (_currentFrame >= TotalFrame)
            {
                _currentFrame = 0;
            }

            UpdateFrame();
            _index++;

            if (_index > MaxDot)
            {
                _index = 0;
            }

            UpdateText();
        }
    }

    private void UpdateFrame()
    {
        ImageCharacter.sprite = _spAtlas.GetSprite(_characterSpriteName[_currentFrame % _characterSpriteName.Length]);
        ImagePet.sprite = _spAtlas.GetSprite(_petSpriteName[_currentFrame % _petSpriteName.Length]);
        ImageGrass.sprite = _spAtlas.GetSprite(_grassSpriteName[_currentFrame % _grassSpriteName.Length]);
        if (_currentFrame == 0)
        {
            // 每 4禎中第一禎都是空白
            foreach (var heart in ImageHeart)
            {
                heart.gameObject.SetActive(false);
            }
        }
        else
        {
            for (var i = 0; i < ImageHeart.Length; i++)
            {
                // Frames 1 to 3 show only heart number frame − 1, so frame 1 shows heart 0 and
                // frame 3 shows heart 2. Hearts beyond the third never appear.
                ImageHeart[i].gameObject.SetActive(i == (_currentFrame - 1));
            }
        }
    }

    public override void OnLeaveView()
    {
        // Stops the animation before the atlas is destroyed, so UpdateFrame no longer reads
        // _spAtlas.
        StopAllCoroutines();
        foreach (var item in ImageCloud)
        {
            item.sprite = null;
        }

        foreach (var item in ImageHeart)
        {
            item.sprite = null;
        }
        ImageMessageBox.sprite = null;
        ImageGroud.sprite = null;
        ImageCharacter.sprite = null;
        ImagePet.sprite = null;
        ImageGrass.sprite = null;

        if (_spAtlas != null)
        {
            // Destroy takes effect at the end of the frame; detaching first removes the instance
            // from this view's hierarchy right away.
            _spAtlas.gameObject.transform.SetParent(null, false);
            Destroy(_spAtlas.gameObject);
        }

        base.OnLeaveView();
    }
}
