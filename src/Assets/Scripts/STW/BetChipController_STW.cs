/*
 * Holds the selectable bet chips and the chosen chip value. showHighlight decides, once in Awake,
 * whether selection is marked by a shared highlight object or by enlarging the chip.
 */
using UnityEngine;
using UnityEngine.UI;

public class BetChipController_STW : MonoBehaviour
{
    public BetChip_STW[] betChips;
    [Space(10)]
    public int curSelectedChip;
    public Transform chipHighlight;
    [Space(10)]
    public bool showHighlight;

    private void Awake()
    {
        if (!showHighlight)
        {
            chipHighlight.gameObject.SetActive(false);
        }
        else
        {
            chipHighlight.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// index is a position in betChips, while curSelectedChip ends up holding that chip's value.
    /// </summary>
    public void SelectChip(int index)
    {
        betChips[index].SelectChip();
    }

    internal void ResetChips()
    {
        foreach(BetChip_STW chip in betChips)
        {
            chip.ResetChip();
        }
    }
}
