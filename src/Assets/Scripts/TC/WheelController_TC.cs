/*
 * Runs a three-ring result wheel. StartSpin sends one digit of the three-digit result to each
 * ring. SetWinPos puts the rings on their digits at once. Each ring reports back through the
 * callback Awake wires with its index, and OnWheelStopped counts those reports. On the third
 * report, the spin sound stops, the bonus badge shows if both the player and the spin had a bonus,
 * and the parent GameTC is told the spin is complete.
 */
using UnityEngine;
using UnityEngine.UI;

public class WheelController_TC : MonoBehaviour {

    /// <summary>
    /// Looked up with GetComponentInParent on every access, so the controller must sit under a
    /// GameTC.
    /// </summary>
    GameTC gameS {
        get {
            return gameObject.GetComponentInParent<GameTC>();
        }
    }

    [Header("Wheels")]
    public Wheel_STW outerWheel;
    public Wheel_STW midWheel;
    public Wheel_STW innerWheel;

    [Header("Highlights")]
    public Highlight_TC highlight;

    [Space]
    public Image bonusValueImg;
    public Sprite[] bonusValSprite;

    bool prevBonusSpin;
    int stoppedWheels;

    void Awake() {
        // Indexes 0, 1 and 2 tell OnWheelStopped and the highlight which ring stopped.
        outerWheel.OnSpinComplete = (digit) => OnWheelStopped(0, digit);
        midWheel.OnSpinComplete = (digit) => OnWheelStopped(1, digit);
        innerWheel.OnSpinComplete = (digit) => OnWheelStopped(2, digit);
        ResetWheelComponents();
    }

    public void Reset() {
        outerWheel.Reset();
        midWheel.Reset();
        innerWheel.Reset();
        highlight.ResetResult();
        ResetWheelComponents();
    }

    // Each ring stops on one digit of the three-digit result, without spinning.
    internal void SetWinPos(string winNum) {
        ResetWheelComponents();
        outerWheel.StartRotationImmediate(winNum.Substring(0, 1));
        midWheel.StartRotationImmediate(winNum.Substring(1, 1));
        innerWheel.StartRotationImmediate(winNum.Substring(2, 1));
    }

    /// <summary>
    /// winNum needs at least three characters, or Substring throws. With five sprites, a bonusV of
    /// 3 shows bonusValSprite[2], while 0 or 6 leave the sprite unchanged.
    /// </summary>
    internal void StartSpin(string winNum, bool bonusS, int bonusV) {
        ResetWheelComponents();
        highlight.ResetResult();
        gameS.audioManager.StartWheelSpin();
        prevBonusSpin = bonusS;
        // The count must start at zero, because OnWheelStopped ends the spin only when it reaches
        // exactly three.
        stoppedWheels = 0;
        if (gameS.playerBonus && bonusS && bonusV > 0 && bonusV <= bonusValSprite.Length) {
            bonusValueImg.sprite = bonusValSprite[bonusV - 1];
        }
        outerWheel.StartRotation(winNum.Substring(0, 1));
        midWheel.StartRotation(winNum.Substring(1, 1));
        innerWheel.StartRotation(winNum.Substring(2, 1));
    }

    void OnWheelStopped(int wheelIndex, string digit) {
        highlight.ShowResult(wheelIndex, digit);
        stoppedWheels++;
        if (stoppedWheels == 3) {
            gameS.audioManager.StopWheelSpin();
            bonusValueImg.gameObject.SetActive(gameS.playerBonus && prevBonusSpin);
            gameS.SpinComplete();
        }
    }

    public void ResetWheelComponents() {
        LeanTween.cancel(bonusValueImg.gameObject);
        bonusValueImg.color = new Color(255, 255, 255, 255);
        bonusValueImg.transform.localScale = new Vector3(1, 1, 1);
        bonusValueImg.gameObject.SetActive(false);
    }

    public void ShowBonusOnReset() {
        if (prevBonusSpin) {
            bonusValueImg.gameObject.SetActive(true);
            // The badge starts fully transparent, then fades to opaque over one second and back,
            // looping for int.MaxValue cycles.
            bonusValueImg.color = new Color(255, 255, 255, 0);
            LeanTween.cancel(bonusValueImg.GetComponent<RectTransform>());
            LeanTween.alpha(bonusValueImg.GetComponent<RectTransform>(), 1, 1).setLoopPingPong(int.MaxValue);
        }
    }
}
