/*
 * A clickable chip that becomes the selected bet. Selecting it clears every chip through the
 * controller, stores this chip's value as the current selection and marks it, and the highlight
 * then follows it each frame.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class BetChip_STW : MonoBehaviour
{
    public bool isSelected;
    public int chipValue;

    private GameSTW gameS
    {
        get
        {
            return transform.GetComponentInParent<GameSTW>();
        }
    }

    private void Awake()
    {
        // Removing listeners first keeps the click wired to SelectChip exactly once.
        GetComponent<Button>().onClick.RemoveAllListeners();
        GetComponent<Button>().onClick.AddListener(SelectChip);
    }

    public void SelectChip()
    {
        gameS.betChipsController.ResetChips();
        gameS.betChipsController.curSelectedChip = chipValue;
        gameS.PlayMusic(GameUtil.Music.CHIPS);

        if (gameS.betChipsController.showHighlight)
        {
            gameS.betChipsController.chipHighlight.position = transform.position;
        }
        else
        {
            transform.localScale = new Vector3(1.1f, 1.1f, 1.1f);
        }

        isSelected = true;

    }

    /// <summary>
    /// Keeps the shared highlight on the selected chip even if the chip moves after selection.
    /// </summary>
    private void Update()
    {
        if (isSelected && gameS.betChipsController.showHighlight)
        {
            gameS.betChipsController.chipHighlight.position = transform.position;
        }
    }

    internal void ResetChip()
    {
        isSelected = false;
        transform.localScale = new Vector3(1f, 1f, 1f);
    }
}
