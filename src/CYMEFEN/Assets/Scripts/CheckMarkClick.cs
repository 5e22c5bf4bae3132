/*
 * Keeps a single selection among three choices shown on one Image. Each click method selects its
 * choice and swaps in that sprite, or clears the selection back to 0 and img0 if the choice was
 * already selected. GetNUmber reports -1 before any click, 0 when cleared, and 1 to 3 for a
 * selected choice.
 */
using UnityEngine;
using UnityEngine.UI;

public class CheckMarkClick : MonoBehaviour
{
    public Sprite img0;
    public Sprite img1;
    public Sprite img2;
    public Sprite img3;
    public Image img;
    public Button btnVote;
    public PopupClick script;

    int checkMark = -1;

    public void ChekmarkTopClick()
    {
        // Clicking the selected top choice again clears it. From -1, 0, 2 or 3, the click selects
        // 1.
        if (checkMark == 1)
        {
            checkMark = 0;
            img.sprite = img0;
        }
        else
        {
            checkMark = 1;
            img.sprite = img1;
        }
    }

    public void ChekmarkCenterClick()
    {
        if (checkMark == 2)
        {
            checkMark = 0;
            img.sprite = img0;
        }
        else
        {
            checkMark = 2;
            img.sprite = img2;
        }
    }

    public void ChekmarkBotClick()
    {

        if (checkMark == 3)
        {
            checkMark = 0;
            img.sprite = img0;
        }
        else
        {
            checkMark = 3;
            img.sprite = img3;
        }
    }

    public int GetNUmber()
    {
        return checkMark;
    }
}
