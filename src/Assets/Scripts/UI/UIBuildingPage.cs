/*
 * Lets the player construct a building. It shows the building's cost, description and picture, and
 * offers a "put_up" button that is enabled only when the player can afford it and the city is
 * free. Awake caches widgets under the prefab's first child and wires Back and the action button.
 * Refresh reads the IniuBuilding passed as page data, sets the button's state and arranges the
 * gold and crystal cost row. Confirming hands the stored building to GameUI.OnUiInitBuilding,
 * which decides what happens next.
 */
using UnityEngine;
using TinyTeam.UI;
using UnityEngine.UI;
using UnityEngine.Events;

public class UIBuildingPage : TTUIPage
{
    public Button Back;
    public Button Button;
    public Text GoldText;
    public Text CrystalText;
  public  Text Name;
    public Text Info;

    public Text ButtonText;
public GameData.IniuBuilding IniuBuilding;

    public Image Sprite;
    public UIBuildingPage()
        : base(UIType.Normal, UIMode.DoNothing, UICollider.Normal) {
        uiPath = "Game/UI_8";
    }

    public override void Awake(GameObject go) {
        GoldText = transform.GetChild(0).Find("GoldText").GetComponent<Text>();
        CrystalText = transform.GetChild(0).Find("CrystalText").GetComponent<Text>();
        Name = transform.GetChild(0).Find("Name").GetComponent<Text>();
        Info = transform.GetChild(0).Find("Info").GetComponent<Text>();

        Back = transform.GetChild(0).Find("Back").GetComponent<Button>();
        Button = transform.GetChild(0).Find("Button").GetComponent<Button>();
        Sprite = transform.GetChild(0).Find("Sprite").GetComponent<Image>();
        // The button's label is its first child.
        ButtonText = transform.GetChild(0).Find("Button").GetChild(0).GetComponent<Text>();
        Back.onClick.AddListener(() =>
        {
            AudioManager.Instance.PlayNewSound("cancel", false, false, null, GameData.AudioTybe.Sound);
            Hide();
        });
        // The click only forwards the stored IniuBuilding; this page does not hide itself or spend
        // resources here.
        Button.onClick.AddListener(() => {
            AudioManager.Instance.PlayNewSound("determine", false, false, null, GameData.AudioTybe.Sound);
            GameUI.Instance.OnUiInitBuilding(IniuBuilding);
        });
        if (GameManager.Instance.iPhone == GameData.IPhone.iPhoneX)
        {
            transform.GetChild(0).GetComponent<RectTransform>().anchoredPosition = new Vector2(transform.GetChild(0).GetComponent<RectTransform>().anchoredPosition.x, -682);
        }

    }

    public override void Refresh()
    {
        if (data!=null)
        {
            // New data closes UIGameMenuPage. A show without data keeps the previous building and
            // leaves the menu alone.
            IniuBuilding = (GameData.IniuBuilding)data;
       TinyTeam.UI.TTUIPage.ClosePage<UIGameMenuPage>();
        }
        // Example: Gold 10 and Crystal 2 against a player holding 12 gold and 1 crystal disables
        // the button. A city flagged Riot or use disables it regardless of resources.
        if (IniuBuilding.CityInfo.info.Riot == false && IniuBuilding.CityInfo.info.use == false && Game.Instance.GetGold() >= IniuBuilding.Gold
             && Game.Instance.GetCrystal() >= IniuBuilding.Crystal)
        {
            Button.interactable = true;
        }
        else
        {
            Button.interactable = false;
        }
        ButtonText.text = LocalizationManager.Get("put_up");
        Name.text = IniuBuilding.Name;
        GoldText.text = IniuBuilding.Gold.ToString();
        CrystalText.text = IniuBuilding.Crystal.ToString();
        // There are three layouts. With no gold cost, the gold pair is hidden. With gold only,
        // GoldText sits at 475 and the index-0 child at 525. With both, gold shifts left to
        // 365/415 to make room for crystal.
        if (IniuBuilding.Gold == 0)
        {
            GoldText.gameObject.SetActive(false);
            transform.GetChild(0).GetChild(0).gameObject.SetActive(false);
        }
        else if (IniuBuilding.Crystal == 0)
        {
            GoldText.GetComponent<RectTransform>().anchoredPosition = new Vector2(475,-50);
            transform.GetChild(0).GetChild(0).GetComponent<RectTransform>().anchoredPosition = new Vector2(525, -50);
            GoldText.gameObject.SetActive(true);
            transform.GetChild(0).GetChild(0).gameObject.SetActive(true);
        }
        else
        {
            GoldText.GetComponent<RectTransform>().anchoredPosition = new Vector2(365, -50);
            transform.GetChild(0).GetChild(0).GetComponent<RectTransform>().anchoredPosition = new Vector2(415, -50);
            GoldText.gameObject.SetActive(true);
            transform.GetChild(0).GetChild(0).gameObject.SetActive(true);
        }
        // Whenever crystal is shown, it takes 475/525, the same slot a lone gold price uses.
        if (IniuBuilding.Crystal == 0)
        {
            CrystalText.gameObject.SetActive(false);
            transform.GetChild(0).GetChild(2).gameObject.SetActive(false);
        }
        else
        {
            CrystalText.gameObject.SetActive(true);
            transform.GetChild(0).GetChild(2).gameObject.SetActive(true);
            CrystalText.GetComponent<RectTransform>().anchoredPosition = new Vector2(475, -50);
            transform.GetChild(0).GetChild(2).GetComponent<RectTransform>().anchoredPosition = new Vector2(525, -50);
        }
        Info.text = LocalizationManager.Get("building_init_" + IniuBuilding.ID);
        // Uses UISprite, whereas UIBuilding1Page shows the building's Sprite.
        Sprite.sprite = IniuBuilding.UISprite;
    }

}
