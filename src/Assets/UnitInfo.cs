/*
 * Drives a unit's look on the map and its combat stats. It keeps the body, weapon, outline, mask
 * and optional animation renderers in step, colors the HP labels by how much health is left, and
 * switches the tile and city colliders so the visible object receives input. Changes to movement,
 * HP and experience are written to the GameData.Unit, and the outline state is then refreshed,
 * except for units of AI-controlled camps. Destroying a unit gives experience and a victory point
 * to the attacker, queues the removal on PoolDestroyObject and passes the unit to
 * Game.Instance.DestroyUnit.
 */
using System;
using UnityEngine;
public class UnitInfo : MonoBehaviour
{
    public SpriteRenderer sprite;
    public SpriteRenderer Arms;
    public SpriteRenderer UnitOutline;
    public SpriteRenderer ArmsOutline;
    public SpriteRenderer UnitMasK;
    public SpriteRenderer ArmsMasK;
    public SpriteRenderer Anim;
    public UnitInfoAI UnitInfoAI;
    public TextMesh HP;
    public TextMesh HP2;
    public GameObject Hhp;
    public PolygonCollider2D PolygonCollider2D;
    public Tile Tile;
    public GameData.Unit Unit;
    /// <summary>
    /// Becomes true the first time Activation finds the unit owned by an AI player. It then makes
    /// Outline return early and skips outline updates, the level-up sound and the upgraded result.
    /// Init resets it.
    /// </summary>
    private bool UnitAI;

    /// <summary>
    /// Shows or hides every renderer of the unit and hands input to whichever object is visible on
    /// its tile: the unit, the city or the tile.
    /// </summary>
    public void Activation(bool activation)
    {
        Tile.Activation = activation;
        Hhp.SetActive(activation);
        sprite.enabled = activation;
        Arms.enabled = activation;
        if (Anim != null)
        {
            Anim.enabled = activation;
        }
        // AI-owned units never show outlines or masks: these are switched off on the first call,
        // and the UnitAI flag makes later calls skip this branch.
        if (GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.GetPlayerOfCamp(Unit.Camp)].AI)
        {
            if (!UnitAI)
            {
                UnitOutline.enabled = false;
                ArmsOutline.enabled = false;
                UnitMasK.enabled = false;
                ArmsMasK.enabled = false;
                UnitAI = true;
            }
        }
        else
        {
            UnitOutline.enabled = activation;
            ArmsOutline.enabled = activation;
            UnitMasK.enabled = activation;
            ArmsMasK.enabled = activation;
        }

        if (activation)
        {
            // While the unit is visible its own collider takes input, so the tile's collider is
            // disabled, along with the city's collider if a city stands on that tile.
            PolygonCollider2D.enabled = true;
            if (MapGenerator.Instance.GridMap.CityZ[MapGenerator.Instance.GridMap.Get(Tile.Position)] != null)
            {
                MapGenerator.Instance.GridMap.CityZ[MapGenerator.Instance.GridMap.Get(Tile.Position)].CityInfo.PolygonCollider2D.enabled = false;
                MapGenerator.Instance.GridMap.Map[MapGenerator.Instance.GridMap.Get(Tile.Position)].GetComponent<PolygonCollider2D>().enabled = false;
            }
            else
            {
                MapGenerator.Instance.GridMap.Map[MapGenerator.Instance.GridMap.Get(Tile.Position)].GetComponent<PolygonCollider2D>().enabled = false;
            }

        }
        else
        {
            // When the unit is hidden, input goes back to the city if the city is active, and to
            // the tile otherwise.
            PolygonCollider2D.enabled = false;
            if (MapGenerator.Instance.GridMap.CityZ[MapGenerator.Instance.GridMap.Get(Tile.Position)] != null)
            {
                if (MapGenerator.Instance.GridMap.CityZ[MapGenerator.Instance.GridMap.Get(Tile.Position)].Activation)
                {
                    MapGenerator.Instance.GridMap.CityZ[MapGenerator.Instance.GridMap.Get(Tile.Position)].CityInfo.PolygonCollider2D.enabled = true;
                    MapGenerator.Instance.GridMap.Map[MapGenerator.Instance.GridMap.Get(Tile.Position)].GetComponent<PolygonCollider2D>().enabled = false;
                }
                else
                {
                    MapGenerator.Instance.GridMap.CityZ[MapGenerator.Instance.GridMap.Get(Tile.Position)].CityInfo.PolygonCollider2D.enabled = false;
                    MapGenerator.Instance.GridMap.Map[MapGenerator.Instance.GridMap.Get(Tile.Position)].GetComponent<PolygonCollider2D>().enabled = true;
                }
            }
            else
            {
                MapGenerator.Instance.GridMap.Map[MapGenerator.Instance.GridMap.Get(Tile.Position)].GetComponent<PolygonCollider2D>().enabled = true;
            }
        }
    }

    public void GetName()
    {
        // The name key is built from camp and ID, with a suffix that marks heroes apart from other
        // units; a hero of camp 1 with ID 3 reads "unit_1_3_true".
        if (global::GameData.UnitType.Hero == Unit.UnitType)
        {
            Unit.Name = LocalizationManager.Get("unit_" + Unit.Camp + "_" + Unit.ID + "_true");
        }
        else
        {
            Unit.Name = LocalizationManager.Get("unit_" + Unit.Camp + "_" + Unit.ID + "_False");
        }
    }

    /// <summary>
    /// Prepares a unit for the map in this order: clear the AI flag, set the sprites, disable the
    /// collider of any city on the tile, draw the HP labels, register with the camp if Join is
    /// true, and reset the AI task state.
    /// </summary>
    public void Init(bool Join)
    {
        UnitAI = false;
        SetSprite(Unit.Sprite, Unit.Arms);

        // A city on the unit's tile loses its collider so that clicks reach the unit instead.
        if (MapGenerator.Instance.GridMap.CityZ[MapGenerator.Instance.GridMap.Get(Tile.Position)] != null)
        {
            MapGenerator.Instance.GridMap.CityZ[MapGenerator.Instance.GridMap.Get(Tile.Position)].CityInfo.PolygonCollider2D.enabled = false;
        }
        SetHp(Unit.HP, Unit.life);
        if (Join)
        {
            Game.Instance.GetCampAt(this);
        }
        UnitInfoAI.Init();
    }

    protected void SetSprite(Sprite Sprite, Sprite Arms)
    {
        sprite.sprite = Sprite;
        UnitOutline.sprite = Sprite;
        UnitMasK.sprite = Sprite;

        ArmsOutline.sprite = Arms;
        ArmsMasK.sprite = Arms;
        this.Arms.sprite = Arms;

        // An optional fifth child is treated as an animation overlay that shares the weapon sprite
        // and the flip state.
        if (transform.childCount == 5 && transform.GetChild(4) != null)
        {
            Anim = transform.GetChild(4).GetComponent<SpriteRenderer>();
            Anim.sprite = Arms;
        }
        // Each setup faces the unit left or right at random, with equal odds.
        FlipX(UnityEngine.Random.Range(0, 2) == 0 ? false : true);
    }

    public void FlipX(bool flip)
    {
        sprite.flipX = flip;
        Arms.flipX = flip;
        UnitOutline.flipX = flip;
        ArmsOutline.flipX = flip;
        UnitMasK.flipX = flip;
        ArmsMasK.flipX = flip;
        if (Anim != null)
        {
            Anim.flipX = flip;
        }
    }

    public void SetHp(int HP, int MaxHP)
    {
        // The float cast avoids integer division, which would give 0 for any HP below MaxHP. At
        // 20% or less the label is red with a white second label, at 50% or less orange, otherwise
        // white; for example 3 of 10 gives 0.3, which is orange.
        if ((float)HP / MaxHP <= 0.2f)
        {
            this.HP.color = new Color(1, 0.075f, 0.075f, 1);
            HP2.color = Color.white;
        }
        else if ((float)HP / MaxHP <= 0.5f)
        {
            this.HP.color = new Color(1, 0.62f, 0.075f, 1);
            HP2.color = new Color(0.224f, 0.231f, 0.247f, 1);
        }
        else
        {
            this.HP.color = new Color(1, 1, 1, 1);
            HP2.color = new Color(0.224f, 0.231f, 0.247f, 1);
        }
        this.HP.text = HP.ToString();
        HP2.text = HP.ToString();
    }

    /// <summary>
    /// Stores the state on Unit.Outline and shows the outline pair for Initial, the mask pair for
    /// NoMoving, Frozen and Bloodthirsty, or neither for Close. It returns with no change for
    /// AI-owned units.
    /// </summary>
    public void Outline(GameData.Outline outline)
    {
        if (GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.GetPlayerOfCamp(Unit.Camp)].AI)
        {
            return;
        }

        if (UnitAI)
        {
            return;
        }
        switch (outline)
        {
            case GameData.Outline.Initial:
                Unit.Outline = GameData.Outline.Initial;
                UnitOutline.gameObject.SetActive(true);
                ArmsOutline.gameObject.SetActive(true);
                UnitMasK.gameObject.SetActive(false);
                ArmsMasK.gameObject.SetActive(false);
                break;
            case GameData.Outline.Close:
                Unit.Outline = GameData.Outline.Close;
                UnitOutline.gameObject.SetActive(false);
                ArmsOutline.gameObject.SetActive(false);
                UnitMasK.gameObject.SetActive(false);
                ArmsMasK.gameObject.SetActive(false);
                break;
            case GameData.Outline.NoMoving:
                Unit.Outline = GameData.Outline.NoMoving;
                UnitOutline.gameObject.SetActive(false);
                ArmsOutline.gameObject.SetActive(false);
                UnitMasK.gameObject.SetActive(true);
                ArmsMasK.gameObject.SetActive(true);
                // Only NoMoving calls SpriteOutliner.NoMoving on the masks; Frozen and
                // Bloodthirsty show the masks without that call.
                UnitMasK.GetComponent<SpriteOutliner>().NoMoving();
                ArmsMasK.GetComponent<SpriteOutliner>().NoMoving();
                break;
            case GameData.Outline.Frozen:
                Unit.Outline = GameData.Outline.Frozen;
                UnitOutline.gameObject.SetActive(false);
                ArmsOutline.gameObject.SetActive(false);
                UnitMasK.gameObject.SetActive(true);
                ArmsMasK.gameObject.SetActive(true);
                break;
            case GameData.Outline.Bloodthirsty:
                Unit.Outline = GameData.Outline.Bloodthirsty;
                UnitOutline.gameObject.SetActive(false);
                ArmsOutline.gameObject.SetActive(false);
                UnitMasK.gameObject.SetActive(true);
                ArmsMasK.gameObject.SetActive(true);
                break;
        }
    }

    public void SetMovingForc(int Moving)
    {
        Unit.MovingForc = Moving;
        // A value outside 0 to Mobile is only logged; it is neither clamped nor rejected.
        if (Unit.MovingForc < 0 || Unit.MovingForc > Unit.Mobile)
        {
            Debug.Log("体力异常");
        }
        if (!UnitAI)
        {
            // Outline updates apply only to units of the current player and never override Frozen
            // or Bloodthirsty. With no movement left the outline becomes NoMoving; with movement
            // left an Initial outline becomes Close.
            if (GameManager.Instance.GetPlayerOfCamp(Unit.Camp) == GameManager.Instance.CurrentPlayer() && Unit.Outline != GameData.Outline.Frozen && Unit.Outline != GameData.Outline.Bloodthirsty)
            {
                if (Unit.MovingForc <= 0 && Unit.Outline != GameData.Outline.NoMoving)
                {
                    Outline(GameData.Outline.NoMoving);
                }
                else if (Unit.MovingForc > 0 && Unit.Outline == GameData.Outline.Initial)
                {
                    Outline(GameData.Outline.Close);
                }
            }
        }
    }

    public void SubMovingForc(int Moving)
    {
        // Uses the same range log and outline rules as SetMovingForc, but subtracts from the
        // current value.
        Unit.MovingForc -= Moving;
        if (Unit.MovingForc < 0 || Unit.MovingForc > Unit.Mobile)
        {
            Debug.Log("体力异常");
        }
        Debug.Log(gameObject.name + " " + Unit.MovingForc);
        if (!UnitAI)
        {
            if (GameManager.Instance.GetPlayerOfCamp(Unit.Camp) == GameManager.Instance.CurrentPlayer() && Unit.Outline != GameData.Outline.Frozen && Unit.Outline != GameData.Outline.Bloodthirsty)
            {
                if (Unit.MovingForc <= 0 && Unit.Outline != GameData.Outline.NoMoving)
                {
                    Outline(GameData.Outline.NoMoving);
                }
                else if (Unit.MovingForc > 0 && Unit.Outline == GameData.Outline.Initial)
                {
                    Outline(GameData.Outline.Close);
                }
            }
        }
    }

    public void AddMovingForc(int Moving)
    {
        Unit.MovingForc += Moving;
        Debug.Log(gameObject.name + " " + Unit.MovingForc);
        // The total is capped at Mobile before the range check, so only a negative result can
        // still be logged. Example: Mobile 3 and MovingForc 2, adding 5, gives 3.
        if (Unit.MovingForc > Unit.Mobile)
        {
            Unit.MovingForc = Unit.Mobile;
        }
        if (Unit.MovingForc < 0 || Unit.MovingForc > Unit.Mobile)
        {
            Debug.Log("体力异常");
        }

        if (!UnitAI)
        {
            if (GameManager.Instance.GetPlayerOfCamp(Unit.Camp) == GameManager.Instance.CurrentPlayer() && Unit.Outline != GameData.Outline.Frozen && Unit.Outline != GameData.Outline.Bloodthirsty)
            {
                // Adding movement can only lift NoMoving back to Close; it never sets NoMoving.
                if (Unit.MovingForc > 0 && Unit.Outline == GameData.Outline.NoMoving)
                {
                    Outline(GameData.Outline.Close);
                }
            }
        }
    }

    internal void AddHp(int hp)
    {
        // Heals at least 5, but never above life. Example: with life 20 and HP 18, a heal of 2 is
        // raised to 5 and then cut to 2. The map restore effect plays only while the tile is
        // active.
        if (hp < 5)
        {
            hp = 5;
        }
        if (Unit.HP + hp > Unit.life)
        {
            hp = Unit.life - Unit.HP;
        }
        if (Tile.Activation)
        {
            MapGenerator.Instance.Restore(hp, Tile.Position);
        }
        Unit.HP += hp;
        SetHp(Unit.HP, Unit.life);
    }

    /// <summary>
    /// Only heroes gain experience here, and Exp is capped at 3. Grade 0 needs UpExp 3, and a
    /// level-up requires Grade below 1, so a hero rises at most to grade 1. It returns true only
    /// when a unit without the AI flag levels up; only then are the HP labels refreshed.
    /// </summary>
    public bool AddExp(int exp, bool Display = false)
    {
        bool upgraded = false;
        if (Unit.UnitType == global::GameData.UnitType.Hero)
        {

            // A grade above 1 returns at once; a grade-1 hero still gains Exp but cannot level up.
            if (Unit.Grade > 1)
            {
                return false;
            }
            bool repeat = false;

            Unit.Exp += exp;
            if (Unit.Exp > 3)
            {
                Unit.Exp = 3;
            }

            do
            {
                repeat = false;
                switch (Unit.Grade)
                {
                    case 0:
                        Unit.UpExp = 3;
                        break;
                }
                // exp != 0 means a call with 0 never levels up a hero, even if Exp already meets
                // UpExp.
                if (Unit.Exp >= Unit.UpExp && exp != 0 && Unit.Grade < 1)
                {
                    Unit.Grade += 1;
                    Unit.life += Unit.LifeGrows;
                    Unit.Attack += Unit.AttackGrows;
                    if (!UnitAI)
                    {
                        AudioManager.Instance.PlayNewSound("unitup", false, false, null, GameData.AudioTybe.Sound);
                        upgraded = true;
                        if (!Display)
                        {
                            // Passing Display as true skips the level-up buff effect on the map.
                            MapGenerator.Instance.GridMap.initBuff(0, Tile.Position, GameData.Buff.UnitUp);
                        }
                    }
                    // A unit that was at full health before life grew is set to full. Otherwise it
                    // heals 20% of the new life plus LifeGrows, capped at life. Example: life
                    // rising from 10 to 12 with LifeGrows 2 and HP 5 gives 5 + (int)(2.4 + 2) = 9.
                    if (Unit.HP != Unit.life - Unit.LifeGrows)
                    {
                        if (Unit.HP + (int)(Unit.life * 0.2f + Unit.LifeGrows) < Unit.life)
                        {
                            Unit.HP += (int)(Unit.life * 0.2f + Unit.LifeGrows);
                        }
                        else
                        {
                            Unit.HP = Unit.life;
                        }
                    }
                    else
                    {
                        Unit.HP = Unit.life;
                    }
                    switch (Unit.Grade)
                    {
                        case 0:
                            Unit.UpExp = 3;
                            break;
                    }
                    if (Unit.Exp > Unit.UpExp)
                    {
                        repeat = true;
                    }
                    else if (Unit.Exp == Unit.UpExp)
                    {
                        repeat = false;
                    }
                }
            }
            while (repeat);
        }
        if (upgraded)
        {
            SetHp(Unit.HP, Unit.life);
        }

        return upgraded;
    }

    /// <summary>
    /// The attacker gets 1 experience, or 2 when skill Skil_3[3] is set, applied only if the
    /// attacker is a hero. The attacker's camp gains one victory point. The removal is queued and
    /// the unit is handed to Game.Instance.DestroyUnit with the camp. Returns whether the attacker
    /// leveled up.
    /// </summary>
    internal bool DestroyUnit(int camp, UnitInfo attack,bool Display)
    {
        bool upgrade = false;
        MobileAttack.instance.PreAction(Tile);

        int exp = 1;
        if (GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.GetPlayerOfCamp(attack.Unit.Camp)].SkillTree.Skil_3[3])
        {
            exp = 2;
        }
        if (attack.Unit.UnitType == global::GameData.UnitType.Hero)
        {
            upgrade = attack.AddExp(exp, Display);
        }
        Game.Instance.unitVictoryPoints(attack.Unit.Camp, 1);
        // Each of the three PoolDestroyObject lists gets one entry here, so position, action
        // string and tile id share an index.
        GetComponent<PoolDestroyObject>().GoPos.Add(Tile.Position);
        GetComponent<PoolDestroyObject>().Action.Add("转换骷髅");
        GetComponent<PoolDestroyObject>().PosId.Add(MapGenerator.Instance.GridMap.Get(Tile.Position));
        Game.Instance.DestroyUnit(camp, this);
        return upgrade;
    }

    /// <summary>
    /// Works like the overload above, but queues a different action string and calls
    /// Game.Instance.DestroyUnit without a camp.
    /// </summary>
    internal bool DestroyUnit(UnitInfo attack,bool Display)
    {
        bool upgrade = false;
        MobileAttack.instance.PreAction(Tile);

        int exp = 1;
        if (GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.GetPlayerOfCamp(attack.Unit.Camp)].SkillTree.Skil_3[3])
        {
            exp = 2;
        }
        if (attack.Unit.UnitType == global::GameData.UnitType.Hero)
        {
            upgrade = attack.AddExp(exp, Display);
        }
        Game.Instance.unitVictoryPoints(attack.Unit.Camp, 1);
        GetComponent<PoolDestroyObject>().GoPos.Add(Tile.Position);
        GetComponent<PoolDestroyObject>().Action.Add("销毁");
        GetComponent<PoolDestroyObject>().PosId.Add(MapGenerator.Instance.GridMap.Get(Tile.Position));
        Game.Instance.DestroyUnit(this);
        return upgrade;
    }

    public void SubHp(int Hp)
    {
        // Each hit removes at least 1 HP, and HP never drops below 0; for example, HP 3 with
        // damage 0 becomes 2.
        if (Hp < 1)
        {
            Hp = 1;
        }
        Unit.HP -= Hp;
        if (Unit.HP < 0)
        {
            Unit.HP = 0;
        }
        SetHp(Unit.HP, Unit.life);
    }
}
