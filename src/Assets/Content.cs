/*
 * Slides a panel sideways between three pages and highlights one of three tab buttons. GoPOS picks
 * the target x and sets moving. Update then eases anchoredPosition toward that target each frame
 * and snaps to it once close. Button recolors the tabs, which are siblings 3 to 5 under the
 * parent. init resets the panel to x 0 and must run first so that RectTransform is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class Content : MonoBehaviour
{
    public RectTransform RectTransform;
    public float MoveToCenterSpeed = 10;
    public bool moving;
    private int targetX;
    private Image[] buttonimage;
    private Text[] buttontext;

    public void init()
    {
        if (RectTransform == null)
        {
            RectTransform = GetComponent<RectTransform>();
        }
        RectTransform.anchoredPosition = new Vector2(0, 0);
    }
    public void GoPOS(int Index)
    {
        // Pages are 750 units apart, so index 2 targets -1500. Any other index keeps the previous
        // target but still starts the movement.
        switch (Index)
        {
            case 0:
                targetX = 0;
                break;
            case 1:
                targetX = -750;
                break;
            case 2:
                targetX = -1500;
                break;
            default:
                break;
        }
        moving = true;
    }

    public void Button(int id)
    {
        Debug.Log(id);
        // The tab widgets are looked up on the first call and cached; each tab's label is its
        // first child.
        if (buttonimage == null)
        {
            buttonimage = new Image[3];
            buttontext = new Text[3];
            buttonimage[0] = transform.parent.GetChild(3).GetComponent<Image>();
            buttonimage[1] = transform.parent.GetChild(4).GetComponent<Image>();
            buttonimage[2] = transform.parent.GetChild(5).GetComponent<Image>();
            buttontext[0] = transform.parent.GetChild(3).GetChild(0).GetComponent<Text>();
            buttontext[1] = transform.parent.GetChild(4).GetChild(0).GetComponent<Text>();
            buttontext[2] = transform.parent.GetChild(5).GetChild(0).GetComponent<Text>();
        }
        // The chosen tab turns yellow and the others white; an id outside 0 to 2 leaves all three
        // white.
        for (int i = 0; i < 3; i++)
        {
            if (i != id)
            {
                buttonimage[i].color = Color.white;
                buttontext[i].color = Color.white;
            }
            else
            {
                buttonimage[i].color = new Color(0.965f, 0.8f, 0.016f, 1);
                buttontext[i].color = new Color(0.965f, 0.8f, 0.016f, 1);
            }
        }
    }

    private void Update()
    {
        if (moving)
        {
            Vector2 vec2 = RectTransform.anchoredPosition;
            // Each frame the lerp covers a fraction of the remaining gap, so the motion slows near
            // the target. Example: speed 10 at 60 fps gives 10 × 1/60 × 1.5 = 0.25, a quarter of
            // the gap per frame.
            vec2.x = Mathf.Lerp(RectTransform.anchoredPosition.x, targetX, MoveToCenterSpeed * Time.deltaTime * 1.5f);
            RectTransform.anchoredPosition = new Vector2(vec2.x, 0);
            // The lerp only approaches the target step by step, so snapping within 0.01 ends the
            // movement and clears moving.
            if (System.Math.Abs(RectTransform.anchoredPosition.x - targetX) < 0.01f)
            {
                RectTransform.anchoredPosition = new Vector2(targetX, 0);
                moving = false;
            }
        }
    }



}
