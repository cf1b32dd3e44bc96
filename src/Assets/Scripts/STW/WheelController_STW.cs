/*
 * Drives a spinning wheel display and its bonus visuals. StartSpin turns the outer wheel toward a
 * given winning number, starts the spin sound and, when the game's playerBonus flag is set, picks
 * the bonus sprite and the centre wheel animation. When the outer wheel reports completion,
 * OnSpinCompleteOuter highlights the result, notifies the game, reveals the result text and stops
 * the sound. ResetWheelComponents runs at the start of each spin or placement, so tweens left from
 * the previous round are cancelled and the bonus image and result text go back to hidden defaults.
 * prevBonusSpin carries the last spin's bonus flag over to ShowBonusOnReset.
 */
using UnityEngine;
using UnityEngine.UI;

public class WheelController_STW : MonoBehaviour {

    /// <summary>
    /// Looks up GameSTW on this object or its ancestors on every access; nothing is cached.
    /// </summary>
    GameSTW gameS {
        get {
            return gameObject.GetComponentInParent<GameSTW>();
        }
    }
    public BonusType bonusType;

    [Space]
    public GameObject centerWheel;
    public Sprite[] bonusValSprite;

    [Space]
    public Image bonusValueImg;
    public Text resultTxt;

    [Space]
    [Header("Wheels")]
    public Wheel_STW outerWheel;

    [Header("Highlights")]
    public Highlight_STW highlight;

    [Space]
    public GameObject frame;

    public Sprite defaultFrame;
    /// <summary>
    /// Written by StartSpin and read by ShowBonusOnReset, which starts the pulsing bonus display
    /// only after a bonus spin.
    /// </summary>
    bool prevBonusSpin;

    public void Reset() {
        outerWheel.Reset();
        highlight.ResetResult();
        ResetWheelComponents();
    }

    void Awake() {
        // Setting the delegate to null first drops any other subscriber, so OnSpinCompleteOuter is
        // the only handler that runs when the outer wheel stops.
        outerWheel.OnSpinComplete = null;
        outerWheel.OnSpinComplete += OnSpinCompleteOuter;
        ResetWheelComponents();
        centerWheel.GetComponent<Animator>().Play("Idle");
        // The frame and centre-wheel parent animators start disabled, so their highlight animation
        // runs only between PlayHighlightAnim and StopHighlightAnim.
        frame.GetComponent<Animator>().enabled = false;
        frame.GetComponent<Image>().sprite = defaultFrame;
        centerWheel.transform.parent.GetComponent<Animator>().enabled = false;
    }

    public void PlayHighlightAnim() {
        frame.GetComponent<Animator>().enabled = true;
        frame.GetComponent<Animator>().speed = 1;
        // A zero-length cross-fade jumps to the WheelFrame state at once instead of blending into
        // it.
        frame.GetComponent<Animator>().CrossFade("WheelFrame", 0);
        centerWheel.transform.parent.GetComponent<Animator>().enabled = true;
    }

    public void StopHighlightAnim() {
        frame.GetComponent<Animator>().speed = 1;
        frame.GetComponent<Animator>().enabled = false;
        frame.GetComponent<Image>().sprite = defaultFrame;
        centerWheel.transform.parent.GetComponent<Animator>().enabled = false;
    }

    /// <summary>
    /// Places the wheel on a result without calling the audio manager, setting bonus visuals or
    /// filling the result text, which ResetWheelComponents leaves empty.
    /// </summary>
    internal void SetWinPos(string winNum) {
        ResetWheelComponents();
        outerWheel.StartRotationImmediate(winNum);
    }

    /// <summary>
    /// bonusV selects the sprite by one-based position, so bonusV 2 shows bonusValSprite[1]. It
    /// must lie between 1 and the array length whenever bonusS is true. A non-bonus spin always
    /// shows bonusValSprite[0]. The result text is filled here but stays hidden until
    /// ShowBonusAfterSpin activates it.
    /// </summary>
    internal void StartSpin(string winNum, bool bonusS, int bonusV) {
        ResetWheelComponents();
        gameS.audioManager.StartWheelSpin();
        prevBonusSpin = bonusS;
        outerWheel.StartRotation(winNum);
        if (gameS.playerBonus) {
            CentreWheelAnim(bonusType);
            if (bonusS) {
                bonusValueImg.sprite = bonusValSprite[bonusV - 1];
            }
            else {
                bonusValueImg.sprite = bonusValSprite[0];
            }
            
        }
        resultTxt.gameObject.SetActive(false);
        resultTxt.text = winNum;
    }

    /// <summary>
    /// Also stores the type for the later Show methods. Every value other than NO_BONUS plays the
    /// same 2xAnim state.
    /// </summary>
    void CentreWheelAnim(BonusType bonusT) {
        bonusType = bonusT;
        switch (bonusT) {
            case BonusType.NO_BONUS:
                centerWheel.GetComponent<Animator>().Play("Idle");
                break;
            default:
                centerWheel.GetComponent<Animator>().Play("2xAnim");
                break;
        }
    }

    //Reset Wheel components
    public void ResetWheelComponents() {
        highlight.ResetResult();

        //Stop all Lean tweens
        LeanTween.cancel(bonusValueImg.gameObject);
        LeanTween.cancel(resultTxt.gameObject);

        bonusValueImg.color = new Color(255, 255, 255, 255);
        bonusValueImg.transform.localPosition = new Vector3(0, 0, 0);
        bonusValueImg.transform.localScale = new Vector3(1, 1, 1);
        bonusValueImg.gameObject.SetActive(false);

        resultTxt.transform.localPosition = Vector3.zero;
        resultTxt.transform.localScale = new Vector3(1, 1, 1);
        resultTxt.gameObject.SetActive(false);
        resultTxt.text = string.Empty;
    }

    public void ShowBonusBeforeSpin() {

    }

    /// <summary>
    /// Only BONUS_2 keeps the bonus image visible and lifts the result text 10 units to make room
    /// for it. Every other type hides the image and centres the text. The text is shown in all
    /// cases.
    /// </summary>
    public void ShowBonusAfterSpin() {

        switch (bonusType) {
            case BonusType.BONUS_1:
                bonusValueImg.gameObject.SetActive(false);
                resultTxt.transform.localPosition = Vector3.zero;
                break;
            case BonusType.BONUS_2:
                bonusValueImg.gameObject.SetActive(true);
                resultTxt.transform.localPosition = new Vector3(0, 10, 0);
                break;
            case BonusType.NO_BONUS:
                bonusValueImg.gameObject.SetActive(false);
                resultTxt.transform.localPosition = Vector3.zero;
                break;

        }

        resultTxt.gameObject.SetActive(true);
    }

    /// <summary>
    /// BONUS_2 shrinks the bonus image to half size and moves it 35 units down over 0.3 seconds.
    /// BONUS_1 shows the image where it stands, without a tween.
    /// </summary>
    public void ShowBonusOnSpin() {
        if (gameS.playerBonus) {
            LeanTween.cancel(bonusValueImg.GetComponent<RectTransform>());
            LeanTween.cancel(resultTxt.gameObject);
            bonusValueImg.gameObject.SetActive(true);
            switch (bonusType) {
                
                case BonusType.BONUS_2:

                    LeanTween.scale(bonusValueImg.GetComponent<RectTransform>(), new Vector3(0.5f, 0.5f, 0.5f), 0.3f);
                    LeanTween.moveLocal(bonusValueImg.gameObject, new Vector3(0, -35, 0), 0.3f);
                    break;
            }
        }
        else {
            bonusValueImg.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Acts only when the previous spin was a bonus spin of either bonus type. The image starts
    /// fully transparent, and two ping-pong tweens then loop the image alpha up to 1 and the result
    /// text scale down to 0. The int.MaxValue loop count keeps them running until a cancel on these
    /// objects stops them.
    /// </summary>
    public void ShowBonusOnReset() {
        switch (bonusType) {
            case BonusType.NO_BONUS:
                break;
            case BonusType.BONUS_1:
            case BonusType.BONUS_2:
                if (prevBonusSpin) {
                    bonusValueImg.gameObject.SetActive(true);
                    bonusValueImg.transform.localPosition = new Vector3(0, 0, 0);
                    resultTxt.transform.localPosition = new Vector3(0, 0, 0);
                    bonusValueImg.color = new Color(255, 255, 255, 0);
                    bonusValueImg.transform.localScale = new Vector3(1, 1, 1);
                    LeanTween.cancel(bonusValueImg.GetComponent<RectTransform>());
                    LeanTween.cancel(resultTxt.gameObject);
                    LeanTween.scale(resultTxt.gameObject, new Vector3(0, 0, 0), 1).setLoopPingPong(int.MaxValue);
                    LeanTween.alpha(bonusValueImg.GetComponent<RectTransform>(), 1, 1).setLoopPingPong(int.MaxValue);
                }
                break;

        }
    }

    /// <summary>
    /// Runs in this order: highlight the result, tell the game the spin is complete, lay out the
    /// result and bonus visuals, then stop the spin sound.
    /// </summary>
    public void OnSpinCompleteOuter(string winNumber) {
        highlight.ShowResult(0, winNumber);
        gameS.SpinComplete();
        ShowBonusAfterSpin();
        gameS.audioManager.StopWheelSpin();
    }

    /// <summary>
    /// BONUS_1 and BONUS_2 differ only in the layout chosen after a spin and in the tween played
    /// during one.
    /// </summary>
    public enum BonusType {
        NO_BONUS,
        BONUS_1,
        BONUS_2
    }
}
