/*
 * Shows a unit's name, sprite and stats, with Skill and Status buttons. The buttons open detail
 * panels whose texts GameHelper builds at click time from the stored UnitInfo. Refresh stores the
 * UnitInfo from the page data and shows each button only when the unit has entries for it. Hide
 * also closes both detail panels.
 */
using TinyTeam.UI;
using UnityEngine;
using UnityEngine.UI;

public class UIUnitStatusPage : TTUIPage
{

    public Button Skill;
    public Button Status;
    public Text info;
    public Text Name;
    public Text StatusText;
    public Text SkillText;
    public Image Image;
    public Button Back;

    /// <summary>
    /// The last unit shown. Refresh without data and the click handlers both read it.
    /// </summary>
    public UnitInfo UnitInfo;

    public GameObject SkillGameObject;
    public GameObject StatusGameObject;


    public UIUnitStatusPage() : base(UIType.Normal, UIMode.DoNothing, UICollider.None)
    {
        uiPath = "Game/UIUnitStatus";
    }

    public override void Awake(GameObject go)
    {
        Name = transform.GetChild(0).GetChild(0).GetComponent<Text>();
        Image = transform.GetChild(0).GetChild(1).GetComponent<Image>();
        info= transform.GetChild(0).GetChild(2).GetComponent<Text>();
        Skill =transform.GetChild(0).GetChild(3).GetComponent<Button>();
        Status = transform.GetChild(0).GetChild(4).GetComponent<Button>();
        Back = transform.GetChild(0).GetChild(5).GetComponent<Button>();
        Back.onClick.AddListener(delegate() {
            AudioManager.Instance.PlayNewSound("cancel");
            Hide();
        });

        SkillText = transform.GetChild(0).GetChild(3).GetChild(0).GetComponent<Text>();
        StatusText = transform.GetChild(0).GetChild(4).GetChild(0).GetComponent<Text>();
        // Children 6 and 7 are the skill and status detail panels. Their child 0 is the text and
        // child 1 is the close button. Both start hidden.
        SkillGameObject = transform.GetChild(0).GetChild(6).gameObject;
        StatusGameObject = transform.GetChild(0).GetChild(7).gameObject;



        StatusGameObject.SetActive(false);
        SkillGameObject.SetActive(false);

        Skill.onClick.AddListener(delegate()
        {
            AudioManager.Instance.PlayNewSound("checked");
            // The text is built on each click, so it reflects the unit's skills at that moment
            // rather than at refresh.
            SkillGameObject.transform.GetChild(0).GetComponent<Text>().text =GameHelper.Instance.GetSkill(UnitInfo.Unit.SKill,UnitInfo.Unit.HeroSKill);
            SkillGameObject.SetActive(true);
        });
        Status.onClick.AddListener(delegate()
        {
            AudioManager.Instance.PlayNewSound("checked");
            StatusGameObject.transform.GetChild(0).GetComponent<Text>().text =GameHelper.Instance.GetStatus(UnitInfo.Unit.Status);
            StatusGameObject.SetActive(true);
        });
        StatusGameObject.transform.GetChild(1).GetComponent<Button>().onClick.AddListener(delegate ()
        {
            StatusGameObject.SetActive(false);
        });
        SkillGameObject.transform.GetChild(1).GetComponent<Button>().onClick.AddListener(delegate ()
        {
            SkillGameObject.SetActive(false);
        });
    }

    /// <summary>
    /// Closing the panels here means they do not reappear open the next time the page is shown.
    /// </summary>
    public override void Hide()
    {
        base.Hide();
        StatusGameObject.SetActive(false);
        SkillGameObject.SetActive(false);
    }
    public override void Refresh()
    {
        if(data!=null)
        { 
            // When data is null, the previously stored UnitInfo is shown again.
            UnitInfo = (UnitInfo)data;
        }
            Name.text = UnitInfo.Unit.Name;
            // A negative moving force is shown as 0. For example, -2 with Mobile 3 displays "0/3".
            int movingForce = UnitInfo.Unit.MovingForc;
            if (movingForce < 0)
            {
                movingForce = 0;
            }
            // Grade is displayed plus one, so Grade 0 shows as level 1. HP and experience are
            // shown as current/maximum pairs.
            info.text = LocalizationManager.Get("attack") + ":" + UnitInfo.Unit.Attack.ToString() + "\n" + LocalizationManager.Get("hp") + ":" + UnitInfo.Unit.HP.ToString() + "/" + UnitInfo.Unit.life.ToString() +
                "\n" + LocalizationManager.Get("mobile") + ":" + movingForce.ToString() + "/" + UnitInfo.Unit.Mobile.ToString() + "\n" +
                LocalizationManager.Get("exp") + ":" + UnitInfo.Unit.Exp.ToString() + "/" + UnitInfo.Unit.UpExp.ToString() + "(" + (UnitInfo.Unit.Grade + 1).ToString() + LocalizationManager.Get("level") + ")";
            // The sprite is looked up by the unit's Camp, then by its ID within that camp.
            Image.sprite = GameHelper.Instance.GameSprites.UI.Unit[UnitInfo.Unit.Camp].Sprite[UnitInfo.Unit.ID];
        StatusText.text = LocalizationManager.Get("status");
        SkillText.text = LocalizationManager.Get("skill");
        // Status is shown only if the unit has at least one status entry.
        if (UnitInfo.Unit.Status.Count != 0)
            Status.transform.gameObject.SetActive(true);
        else
            Status.transform.gameObject.SetActive(false);
        // Skill is shown if either the normal or the hero skill list is non-empty.
        if (UnitInfo.Unit.SKill.Count != 0 || UnitInfo.Unit.HeroSKill.Count != 0)
            Skill.transform.gameObject.SetActive(true);
        else
            Skill.transform.gameObject.SetActive(false);
      
    }
    
    
   
}
