/*
 * Runs a two-ring result wheel for the parent GameDC_AB. A two-character result is split so its
 * first character stops the outer wheel and its second stops the inner one. The outer wheel's
 * completion only highlights its result. The inner wheel's completion highlights, tells the game
 * the spin is over, reveals the result text with the bonus layout and stops the spin sound. When
 * the player bonus is on, the centre animation and a bonus image go with the spin, and
 * prevBonusSpin lets the next reset replay a pulsing bonus display.
 */
using UnityEngine;
using UnityEngine.UI;

public class WheelController_DC_AB : MonoBehaviour
{
    public BonusType bonusType;

    public enum BonusType
    {
        NO_BONUS,
        BONUS_1,
        BONUS_2
    }

    [Space]
    public GameObject centerWheel;

    public Sprite[] bonusValSprite;
    [Space]
    public Image bonusValueImg;
    public Text resultTxt;

    [Space]
    [Header("Wheels")]
    public Wheel_DC_AB outerWheel;
    public Wheel_DC_AB innerWheel;


    [Header("Highlights")]
    public Highlight_DC_AB highlight;

    bool prevBonusSpin;

    GameDC_AB gameS
    {
        get { return gameObject.GetComponentInParent<GameDC_AB>(); }
    }

    public void Reset()
    {
        outerWheel.Reset();
        innerWheel.Reset();
        highlight.ResetResult();
        ResetWheelComponents();
    }

    // Use this for initialization
    void Awake()
    {
        // The delegates are nulled first, so earlier subscribers are dropped and each handler is
        // attached exactly once.
        outerWheel.OnSpinComplete = null;
        innerWheel.OnSpinComplete = null;
        outerWheel.OnSpinComplete += OnSpinCompleteOuter;
        innerWheel.OnSpinComplete += OnSpinCompleteInner;
        ResetWheelComponents();
    }

    internal void SetWinPos(string winNum)
    {
        ResetWheelComponents();
        // For example, "37" stops the outer wheel on "3" and the inner wheel on "7"; the string
        // needs at least two characters. Immediate rotation raises no completion callbacks, so no
        // highlight or game notification follows.
        string stopAtOuter = winNum.Substring(0, 1);
        string stopAtInner = winNum.Substring(1, 1);
        outerWheel.StartRotationImmediate(stopAtOuter);
        innerWheel.StartRotationImmediate(stopAtInner);
    }

    internal void StartSpin(string winNum, bool bonusS, int bonusV)
    {
        ResetWheelComponents();
        gameS.audioManager.StartWheelSpin();
        // Kept for ShowBonusOnReset, which only replays the bonus pulse when this spin carried a
        // bonus.
        prevBonusSpin = bonusS;

        string stopAtOuter = winNum.Substring(0, 1);
        string stopAtInner = winNum.Substring(1, 1);
        outerWheel.StartRotation(stopAtOuter);
        innerWheel.StartRotation(stopAtInner);

        // With the player bonus on, the centre plays the 2x animation, and bonusV selects a sprite
        // counting from one, so bonusV 1 uses the first sprite. A spin without a bonus switches to
        // the win animation and the NO_BONUS type instead.
        if (gameS.playerBonus)
        {
            CentreWheelAnim(BonusType.BONUS_1);

            if (bonusS)
            {
                bonusValueImg.sprite = bonusValSprite[bonusV - 1];
            }
            else
            {
                bonusValueImg.sprite = bonusValSprite[0];
                CentreWheelAnim(BonusType.NO_BONUS);
            }

        }
        // The result text is filled in now but stays hidden until the inner wheel finishes.
        resultTxt.gameObject.SetActive(false);
        resultTxt.text = winNum;
    }

    private void CentreWheelAnim(BonusType bonusT)
    {
        // The stored type decides the layout later used by ShowBonusAfterSpin, ShowBonusOnSpin and
        // ShowBonusOnReset.
        bonusType = bonusT;
        switch (bonusT)
        {
            case BonusType.NO_BONUS:
                centerWheel.GetComponent<Animator>().Play("WinAnim");
                break;

            default:
                centerWheel.GetComponent<Animator>().Play("2xAnim");
                break;
        }
    }

    public void ResetWheelComponents()
    {
        highlight.ResetResult();
        // Running tweens are cancelled before position, scale and visibility are restored, so a
        // tween cannot overwrite the reset values afterwards.
        LeanTween.cancel(bonusValueImg.gameObject);
        LeanTween.cancel(resultTxt.gameObject);
        bonusValueImg.color = new Color(255f, 255f, 255f, 255f);
        bonusValueImg.transform.localPosition = new Vector3(0f, 0f, 0f);
        bonusValueImg.transform.localScale = new Vector3(1f, 1f, 1f);
        bonusValueImg.gameObject.SetActive(false);
        resultTxt.transform.localPosition = Vector3.zero;
        resultTxt.transform.localScale = new Vector3(1f, 1f, 1f);
        resultTxt.gameObject.SetActive(false);
        resultTxt.text = string.Empty;
    }

    public void ShowBonusBeforeSpin()
    {

    }

    public void ShowBonusAfterSpin()
    {
        // Only BONUS_2 shows the bonus image, and it lifts the result text 10 units to make room.
        // The other types show the centred text alone.
        switch (bonusType)
        {
            case BonusType.BONUS_1:
                bonusValueImg.gameObject.SetActive(false);
                resultTxt.transform.localPosition = Vector3.zero;
                break;

            case BonusType.BONUS_2:
                bonusValueImg.gameObject.SetActive(true);
                resultTxt.transform.localPosition = new Vector3(0f, 10f, 0f);
                break;

            case BonusType.NO_BONUS:
                bonusValueImg.gameObject.SetActive(false);
                resultTxt.transform.localPosition = Vector3.zero;
                break;
        }
        resultTxt.gameObject.SetActive(true);

    }

    public void ShowBonusOnSpin()
    {
        // Runs from the centre animation's event. For BONUS_2, the bonus image shrinks to half
        // size while sliding 35 units down over 0.3 seconds.
        if (gameS.playerBonus)
        {
            LeanTween.cancel(bonusValueImg.GetComponent<RectTransform>());
            LeanTween.cancel(resultTxt.gameObject);
            bonusValueImg.gameObject.SetActive(true);
            switch (bonusType)
            {
                case BonusType.BONUS_2:
                    LeanTween.scale(bonusValueImg.GetComponent<RectTransform>(), new Vector3(0.5f, 0.5f, 0.5f), 0.3f);
                    LeanTween.moveLocal(bonusValueImg.gameObject, new Vector3(0f, -35f, 0f), 0.3f);
                    break;
            }
        }
        else
            bonusValueImg.gameObject.SetActive(false);
    }

    public void ShowBonusOnReset()
    {
        switch (bonusType)
        {
            case BonusType.NO_BONUS:
                break;

            case BonusType.BONUS_1:
            case BonusType.BONUS_2:
                // Starts the image transparent at normal scale, then ping-pongs the text's scale
                // down to zero and the image's alpha up to full, one second each way. The loop
                // count of int.MaxValue keeps it pulsing until the tweens are cancelled.
                if (prevBonusSpin)
                {
                    bonusValueImg.gameObject.SetActive(true);
                    bonusValueImg.transform.localPosition = new Vector3(0f, 0f, 0f);
                    resultTxt.transform.localPosition = new Vector3(0f, 0f, 0f);
                    bonusValueImg.color = new Color(255f, 255f, 255f, 0f);
                    bonusValueImg.transform.localScale = new Vector3(1f, 1f, 1f);
                    LeanTween.cancel(bonusValueImg.GetComponent<RectTransform>());
                    LeanTween.cancel(resultTxt.gameObject);
                    LeanTween.scale(resultTxt.gameObject, new Vector3(0f, 0f, 0f), 1f).setLoopPingPong(int.MaxValue);
                    LeanTween.alpha(bonusValueImg.GetComponent<RectTransform>(), 1f, 1f).setLoopPingPong(int.MaxValue);
                }
                break;
        }
    }

    public void OnSpinCompleteOuter(string winNumber)
    {
        highlight.ShowResult(0, winNumber);
    }

    public void OnSpinCompleteInner(string winNumber)
    {
        // The inner wheel is the one that ends the round: the game is notified and the spin sound
        // stops here, not when the outer wheel stops.
        highlight.ShowResult(1, winNumber);
        gameS.SpinComplete();
        ShowBonusAfterSpin();
        gameS.audioManager.StopWheelSpin();
    }

    internal void ShowWinAnim(bool v)
    {
        if (v)
            wheelFrameAnim.SetActive(true);
        else
            wheelFrameAnim.SetActive(false);

        winConfed.SetActive(true);
        // Stopping before playing restarts the particles from the beginning. HideWinAnim hides the
        // frame and the confetti four seconds later.
        winConfed.transform.GetChild(0).GetComponent<ParticleSystem>().Stop();
        winConfed.transform.GetChild(0).GetComponent<ParticleSystem>().Play();
        Invoke("HideWinAnim", 4f);
    }

    private void HideWinAnim()
    {
        winConfed.SetActive(false);
        wheelFrameAnim.SetActive(false);
    }

    public GameObject wheelFrameAnim;
    public GameObject winConfed;


}
