/*
 * Fills in a collection subcategory header. It shows the count as a fraction of the maximum, then
 * finds the prefab-configured entry whose CollectionType matches. From that entry it applies the
 * icon and title colour, and it sets a title translated through the user-data service.
 */
using UnityEngine;
using UnityEngine.UI;
using RED.Service;

public class SubcategoryHeader : MonoBehaviour
{
    #region === Widget ===
    public Image ImageIcon;
    public Text TextTitle;
    public Text TextCount;
    #endregion

    #region === For Prefab ===
    /// <summary>
    /// Set on the prefab. If no entry matches the given type, Init updates only the count text, and
    /// the icon and title keep their previous values.
    /// </summary>
    public SubcategoryHeaderInfo[] SubcategoryHeaderInfo;
    public void Init(CollectionType type, IUserDataService userDataService, int count, int max)
    {
        // For example, count 3 and max 10 give "3 / 10".
        TextCount.text = string.Format("{0} / {1}", count, max);

        // The loop does not stop at the first match, so if two entries share a type, the later
        // entry's icon, colour and title are the ones left showing.
        for(int i = 0; i < SubcategoryHeaderInfo.Length; i ++)
        {
            if(SubcategoryHeaderInfo[i].CollectionType == type)
            {
                ImageIcon.sprite = SubcategoryHeaderInfo[i].SpriteIcon;
                TextTitle.color = SubcategoryHeaderInfo[i].ColorTitle;
                // A type with no case below still gets the entry's icon and colour but keeps the
                // previous title text.
                switch (type)
                {
                    case CollectionType.Scientist:
                        TextTitle.text = userDataService.GetTranslatedText("UI_CollectionTag_Scientist");
                        break;
                    case CollectionType.Citizen:
                        TextTitle.text = userDataService.GetTranslatedText("UI_CollectionTag_Citizen");
                        break;
                    case CollectionType.Capitalist:
                        TextTitle.text = userDataService.GetTranslatedText("UI_CollectionTag_Capitalist");
                        break;
					case CollectionType.EcoBuilding:
						TextTitle.text = userDataService.GetTranslatedText("UI_CollectionTag_EcoBuilding");
						break;
					case CollectionType.NonEcoBuilding:
						TextTitle.text = userDataService.GetTranslatedText("UI_CollectionTag_NonEcoBuilding");
						break;
					case CollectionType.DecoPiece:
						TextTitle.text = userDataService.GetTranslatedText("UI_CollectionTag_DecoPiece");
						break;
					case CollectionType.Pet:
						TextTitle.text = userDataService.GetTranslatedText("UI_CollectionTag_Pet");
						break;
					case CollectionType.Floor:
						TextTitle.text = userDataService.GetTranslatedText("UI_CollectionTag_Floor");
						break;
                    default:
                        break;
                }
            }
        }
    }
    #endregion
}

[System.Serializable]
public class SubcategoryHeaderInfo
{
    public string Name;
    public CollectionType CollectionType;
    public Sprite SpriteIcon;
    public Color ColorTitle;
}
