/*
 * Drives a two-ring card wheel. The outer ring lands on a card value and the inner ring on a suit,
 * both taken from a result string whose first character is the value and second the suit.
 * StartSpin animates both rings, picks the centre animation and bonus sprite, and fills the result
 * display while it is still hidden. When the inner ring reports completion, the parent game is
 * told, the result is revealed according to bonusType and the spin sound stops.
 * ResetWheelComponents runs before every spin or placement and hides the bonus image and result
 * display, with their tweens cancelled and scale restored.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace SC1
{
    public class WheelController_SC : MonoBehaviour
    {

        public enum BonusType
        {
            NO_BONUS,
            BONUS_1,
            BONUS_2
        }

        public BonusType bonusType;

        [Space(10)]
        public GameObject centerWheel;
        public Sprite[] bonusValSprite;
        [Space(10)]
        public Image bonusValueImg;

        public Transform resultObj;
        public Sprite[] cardValueI;
        public Sprite[] cardSuiteI;
        [Space(5f)]
        [Header("Wheels")]
        public Wheel_SC outerWheel;
        public Wheel_SC innerWheel;
        [Header("Highlights")] public Highlight_SC highlight;

        /// <summary>
        /// Looked up in the parent hierarchy on every access, so this controller must sit under a
        /// GameSC object.
        /// </summary>
        private GameSC gameS
        {
            get
            {
                return this.gameObject.GetComponentInParent<GameSC>();
            }
        }

        public void Reset()
        {
            outerWheel.Reset();
            innerWheel.Reset();
            highlight.ResetResult();
            ResetWheelComponents();
        }

        /// <summary>
        /// Assigning null first drops any handlers already on the rings, so each ring reports only
        /// to this controller.
        /// </summary>
        private void Awake()
        {
            outerWheel.OnSpinComplete = null;
            innerWheel.OnSpinComplete = null;
            outerWheel.OnSpinComplete += OnSpinCompleteOuter;
            innerWheel.OnSpinComplete += OnSpinCompleteInner;
            ResetWheelComponents();
        }

        /// <summary>
        /// Places both rings on the result without the spin animation, sound or result display. For
        /// example, "37" sends "3" to the outer ring and "7" to the inner ring. winNum needs at
        /// least two characters or Substring throws.
        /// </summary>
        internal void SetWinPos(string winNum)
        {
            ResetWheelComponents();
            string winValue = winNum.Substring(0, 1);
            string winSuite = winNum.Substring(1, 1);
            outerWheel.StartRotationImmediate(winValue);
            innerWheel.StartRotationImmediate(winSuite);
        }

        internal void StartSpin(string winNum, bool bonusS, int bonusV)
        {
            ResetWheelComponents();

            gameS.audioManager.StartWheelSpin();

            // Kept for ShowBonusOnReset, which only starts its pulsing effect when the last spin
            // was a bonus spin.
            prevBonusSpin = bonusS;

            string winValue = winNum.Substring(0, 1);
            string winSuite = winNum.Substring(1, 1);
            outerWheel.StartRotation(winValue);
            innerWheel.StartRotation(winSuite);
            // The centre animation and bonus sprite only change when the player has the bonus.
            // bonusV is 1-based, so bonusV 3 picks bonusValSprite[2], while a non-bonus spin shows
            // bonusValSprite[0].
            if(gameS.playerBonus)
            {
                CentreWheelAnim(bonusType);
                if (bonusS)
                {
                    bonusValueImg.sprite = bonusValSprite[bonusV - 1];
                }
                else
                {
                    bonusValueImg.sprite = bonusValSprite[0];
                }
            }

            // The result display is filled next but stays hidden until ShowBonusAfterSpin
            // activates it when the inner ring stops.
            resultObj.gameObject.SetActive(false);

            UpdateWinNumber(winNum);
        }

        /// <summary>
        /// Each character is parsed as a digit and used as an index, so "37" shows cardValueI[3]
        /// and cardSuiteI[7]; a non-digit throws FormatException. An empty string hides both images
        /// instead, which is how ResetWheelComponents clears the display.
        /// </summary>
        public void UpdateWinNumber(string number)
        {
            if (number != String.Empty)
            {
                resultObj.GetChild(0).GetComponent<Image>().enabled = true;
                resultObj.GetChild(1).GetComponent<Image>().enabled = true;
                int card = int.Parse(number.Substring(0, 1));
                int suit = int.Parse(number.Substring(1, 1));
                resultObj.GetChild(0).GetComponent<Image>().sprite = cardValueI[card];
                resultObj.GetChild(1).GetComponent<Image>().sprite = cardSuiteI[suit];
            }
            else
            {
                resultObj.GetChild(0).GetComponent<Image>().enabled = false;
                resultObj.GetChild(1).GetComponent<Image>().enabled = false;
            }
        }

        /// <summary>
        /// Stores the chosen type so the later ShowBonus methods follow it; every value other than
        /// NO_BONUS plays the same "2xAnim" state.
        /// </summary>
        private void CentreWheelAnim(BonusType bonusT)
        {
            bonusType = bonusT;
            switch(bonusT)
            {
                case BonusType.NO_BONUS:
                    {
                        centerWheel.GetComponent<Animator>().Play("IdleSpin");
                        break;
                    }
                case BonusType.BONUS_1:
                case BonusType.BONUS_2:
                default:
                    {
                        centerWheel.GetComponent<Animator>().Play("2xAnim");
                        break;
                    }
            }
        }

        public void ResetWheelComponents()
        {
            highlight.ResetResult();

            // Running tweens are cancelled first, or they would keep writing position, scale or
            // alpha over the reset values below.
            LeanTween.cancel(bonusValueImg.gameObject);
            LeanTween.cancel(resultObj.gameObject);

            bonusValueImg.color = new Color(255, 255, 255, 255);
            bonusValueImg.transform.localPosition = new Vector3(0f, 0f, 0f);
            bonusValueImg.transform.localScale = new Vector3(1f, 1f, 1f);
            bonusValueImg.gameObject.SetActive(false);
            //result obj
            resultObj.transform.localPosition = Vector3.zero;
            resultObj.transform.localScale = new Vector3(1f, 1f, 1f);
            resultObj.gameObject.SetActive(false);
            UpdateWinNumber(String.Empty);
        }

        public void ShowBonusBeforeSpin()
        {
            
        }

        /// <summary>
        /// Runs when the inner ring stops. Only BONUS_2 can leave the bonus image visible, and only
        /// when the game's bonusValue is above 1; it also lifts the result 10 units. The result
        /// display is activated in every case.
        /// </summary>
        public void ShowBonusAfterSpin()
        {
            switch (bonusType)
            {
                case BonusType.NO_BONUS:
                    {
                        bonusValueImg.gameObject.SetActive(false);
                        resultObj.transform.localPosition = Vector3.zero;
                        break;
                    }
                case BonusType.BONUS_1:
                    {
                        bonusValueImg.gameObject.SetActive(false);
                        resultObj.transform.localPosition = Vector3.zero;
                        break;
                    }
                case BonusType.BONUS_2:
                    {
                        bonusValueImg.gameObject.SetActive(gameS.bonusValue > 1);
                        resultObj.transform.localPosition = new Vector3(0, 10, 0);
                        break;
                    }
            }
            resultObj.gameObject.SetActive(true);
        }

        /// <summary>
        /// Without the player bonus the bonus image is hidden. With it, the image is shown, and for
        /// BONUS_2 it shrinks to half size and slides 50 units down over 0.3 seconds. Tweens are
        /// cancelled first so repeat calls don't stack.
        /// </summary>
        public void ShowBonusOnSpin()
        {
            if (gameS.playerBonus)
            {
                LeanTween.cancel(bonusValueImg.GetComponent<RectTransform>());
                LeanTween.cancel(resultObj.gameObject);
                bonusValueImg.gameObject.SetActive(true);
                switch (bonusType)
                {
                    case BonusType.NO_BONUS:
                        {
                            
                        }
                        break;
                    case BonusType.BONUS_1:
                        {
                        }
                        break;
                    case BonusType.BONUS_2:
                        {
                            LeanTween.scale(bonusValueImg.GetComponent<RectTransform>(), new Vector3(0.5f, 0.5f, 0.5f), 0.3f);
                            LeanTween.moveLocal(bonusValueImg.gameObject, new Vector3(0, -50, 0), 0.3f);
                        }
                        break;
                }
            }
            else
            {
                bonusValueImg.gameObject.SetActive(false);
            }
        }

        bool prevBonusSpin;

        /// <summary>
        /// For either bonus type after a bonus spin, this starts a looping pulse. The result
        /// display scales to zero and back while the bonus image fades in from transparent and
        /// back, with int.MaxValue loops, until ResetWheelComponents cancels both tweens.
        /// </summary>
        public void ShowBonusOnReset()
        {
            switch (bonusType)
            {
                case BonusType.NO_BONUS:
                    break;
                case BonusType.BONUS_1:
                case BonusType.BONUS_2:
                    {
                        if (prevBonusSpin)
                        {
                            bonusValueImg.gameObject.SetActive(true);
                            bonusValueImg.transform.localPosition = new Vector3(0f, 0f, 0f);
                            resultObj.transform.localPosition = new Vector3(0f, 0f, 0f);
                            bonusValueImg.color = new Color(255f, 255f, 255f, 0f);
                            bonusValueImg.transform.localScale = new Vector3(1f, 1f, 1f);
                            LeanTween.cancel(bonusValueImg.GetComponent<RectTransform>());
                            LeanTween.cancel(resultObj.gameObject);
                            LeanTween.scale(resultObj.gameObject, new Vector3(0f, 0f, 0f), 1f).setLoopPingPong(int.MaxValue);
                            LeanTween.alpha(bonusValueImg.GetComponent<RectTransform>(), 1f, 1f).setLoopPingPong(int.MaxValue);
                        }
                        break;
                    }

            }
        }

        public void OnSpinCompleteOuter(string winNumber)
        {
        }

        /// <summary>
        /// Inner ring completion ends the spin. The game is notified first, then the result is
        /// revealed using the current bonusType, then the spin sound stops.
        /// </summary>
        public void OnSpinCompleteInner(string winNumber)
        {
            gameS.SpinComplete();
            ShowBonusAfterSpin();
            gameS.audioManager.StopWheelSpin();
        }
    }
}
