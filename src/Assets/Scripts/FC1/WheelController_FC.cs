/*
 * Drives a two-part result wheel. The first character of a win string stops the inner wheel and
 * the rest stops the outer wheel, either instantly through SetWinPos or with an animated spin
 * through StartSpin. When the inner wheel reports completion, the spin ends: the highlight marks
 * the result, the parent GameFC is told the spin is done, the result and bonus overlay appear, and
 * the spin sound stops. ResetWheelComponents runs before each placement or spin. It cancels tweens
 * and hides the bonus image and result display. The inspector-set bonusType and the prevBonusSpin
 * flag carry bonus state from StartSpin into the later ShowBonus* calls.
 */
using UnityEngine;
using UnityEngine.UI;

namespace FC1
{
	public class WheelController_FC : MonoBehaviour
	{
		public BonusType bonusType;
		[Space]
		public GameObject centerWheel;
		public Sprite[] bonusValSprite;
		[Space]
		public Image bonusValueImg;
		public Transform resultObj;
		[Space]
		[Header("Wheels")]
		public Wheel_FC outerWheel;
		public Wheel_FC innerWheel;
		[Header("Highlights")]
		public Highlight_FC highlight;
		/// <summary>
		/// Holds the bonus flag of the latest StartSpin, so ShowBonusOnReset knows whether to start
		/// the pulsing bonus tweens.
		/// </summary>
		private bool prevBonusSpin;

		/// <summary>
		/// Looks up GameFC among the parents on every access, so this wheel must sit under a GameFC
		/// object.
		/// </summary>
		private GameFC gameS
		{
			get
			{
				return gameObject.GetComponentInParent<GameFC>();
			}
		}

		public enum BonusType
		{
			NO_BONUS,
			BONUS_1,
			BONUS_2

		}

		public void Reset()
		{
			outerWheel.Reset();
			innerWheel.Reset();
			highlight.ResetResult();
			ResetWheelComponents();
		}

		private void Awake()
		{
			// Setting the delegates to null before subscribing leaves only these two handlers
			// attached, even if listeners were assigned earlier.
			outerWheel.OnSpinComplete = null;
			innerWheel.OnSpinComplete = null;

			outerWheel.OnSpinComplete += OnSpinCompleteOuter;
			innerWheel.OnSpinComplete += OnSpinCompleteInner;
			
			ResetWheelComponents();
		}

		/// <summary>
		/// Places both wheels at the result without spinning. Substring(1) takes every remaining
		/// character, so "312" gives inner "3" and outer "12".
		/// </summary>
		internal void SetWinPos(string winNum)
        {
			ResetWheelComponents();
			string outerWheelStop = winNum.Substring(1);
			string innerWheelStop = winNum.Substring(0, 1);
			outerWheel.StartRotationImmediate(outerWheelStop);
			innerWheel.StartRotationImmediate(innerWheelStop);
		}

		internal void StartSpin(string winNum, bool bonusS, int bonusV)
		{
			ResetWheelComponents();

			gameS.audioManager.StartWheelSpin();
			prevBonusSpin = bonusS;

			// The outer stop is one character by default and widens to two when winNum has exactly
			// three characters. For example, "207" gives inner "2" and outer "07", while "25"
			// gives outer "5". winNum needs at least two characters, or Substring(1, 1) throws.
			string outerWheelStop = winNum.Substring(1, 1);
			string innerWheelStop = winNum.Substring(0, 1);
			if (winNum.Length == 3)
            {
				outerWheelStop = winNum.Substring(1,2);
			}
			outerWheel.StartRotation(outerWheelStop);
			innerWheel.StartRotation(innerWheelStop);

			// bonusV is a 1-based index into bonusValSprite, so a bonus value of 2 shows element
			// 1. Without a bonus spin, the first sprite is used.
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

			// The result text and suit are filled here but stay hidden until ShowBonusAfterSpin
			// activates resultObj.
			resultObj.gameObject.SetActive(false);
			UpdateWinNumber(winNum);
		}

		/// <summary>
		/// The first character is a suit index into CardSuiteI, and the remainder is an index into
		/// CardValueI. For example, "312" gives suit 3 and value 12. An empty string hides both the
		/// text and the image. Non-digit characters make int.Parse throw.
		/// </summary>
		public void UpdateWinNumber(string number)
		{
			if(number != string.Empty)
			{
				resultObj.GetChild(0).GetComponent<Text>().enabled = true;
				resultObj.GetChild(1).GetComponent<Image>().enabled = true;

				int value = int.Parse(number.Substring(1));
				int suitInd = int.Parse(number.Substring(0, 1));

				resultObj.GetChild(0).GetComponent<Text>().text = gameS.CardValueI[value];
				resultObj.GetChild(1).GetComponent<Image>().sprite = gameS.CardSuiteI[suitInd];
			}
			else
			{
				resultObj.GetChild(0).GetComponent<Text>().enabled = false;
				resultObj.GetChild(1).GetComponent<Image>().enabled = false;
			}
		}

		private void CentreWheelAnim(BonusType bonusT)
		{
			bonusType = bonusT;

			switch (bonusT)
			{
				case BonusType.NO_BONUS:
					centerWheel.GetComponent<Animator>().Play("IdleSpin");
					break;
				// Both bonus types play the same "2xAnim" animator state.
				case BonusType.BONUS_1:
				case BonusType.BONUS_2:
					centerWheel.GetComponent<Animator>().Play("2xAnim");
					break;
			}
		}

		public void ResetWheelComponents()
		{
			highlight.ResetResult();

			// Cancelling tweens first stops a running ping-pong from ShowBonusOnReset from
			// overwriting the values restored below.
			LeanTween.cancel(bonusValueImg.gameObject);
			LeanTween.cancel(resultObj.gameObject);

			// BonusValue
			bonusValueImg.color = new Color(255, 255, 255, 255);
			bonusValueImg.transform.localPosition = new Vector3(0f, 0f, 0f);
			bonusValueImg.transform.localScale = new Vector3(1, 1, 1);
			bonusValueImg.gameObject.SetActive(false);

			// Win Obj
			resultObj.localPosition = Vector3.zero;
			resultObj.localScale = new Vector3(1, 1, 1);
			resultObj.gameObject.SetActive(false);
			UpdateWinNumber(string.Empty);
		}

		#region BONUS

		public void ShowBonusBeforeSpin()
		{
		}

		/// <summary>
		/// Only BONUS_2 can show the bonus value, and only when gameS.bonusValue is above 1. In
		/// that case the result is lifted 10 units to make room for it.
		/// </summary>
		public void ShowBonusAfterSpin()
		{
			switch (bonusType)
			{
				case BonusType.BONUS_1:
					bonusValueImg.gameObject.SetActive(false);
					resultObj.localPosition = Vector3.zero;
					break;
				case BonusType.BONUS_2:
					bonusValueImg.gameObject.SetActive(gameS.bonusValue > 1);
					resultObj.localPosition = new Vector3(0, 10, 0);
					break;

				case BonusType.NO_BONUS:
					bonusValueImg.gameObject.SetActive(false);
					resultObj.localPosition = Vector3.zero;
					break;
			}
			resultObj.gameObject.SetActive(true);
		}

		/// <summary>
		/// For BONUS_2, the bonus image shrinks to half size and slides 35 units down over 0.3
		/// seconds.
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
					case BonusType.BONUS_1:
						break;
					case BonusType.BONUS_2:
						LeanTween.scale(bonusValueImg.GetComponent<RectTransform>(), new Vector3(0.5f, 0.5f, 0.5f), 0.3f);
						LeanTween.moveLocal(bonusValueImg.gameObject, new Vector3(0, -35, 0), 0.3f);
						break;
					case BonusType.NO_BONUS:

						break;
				}
            }
            else
            {
				bonusValueImg.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// If the last spin had a bonus, the result scales to zero and the bonus image fades in
		/// from transparent. Both tweens ping-pong for int.MaxValue loops, so they run until
		/// ResetWheelComponents or ShowBonusOnSpin cancels them.
		/// </summary>
		public void ShowBonusOnReset()
		{
			switch (bonusType)
			{
				case BonusType.NO_BONUS:
					break;

				case BonusType.BONUS_1:
				case BonusType.BONUS_2:
					if (prevBonusSpin)
					{
						bonusValueImg.gameObject.SetActive(true);
						bonusValueImg.transform.localPosition = new Vector3(0, 0, 0);
						resultObj.localPosition = new Vector3(0, 0, 0);
						bonusValueImg.color = new Color(255, 255, 255, 0);
						bonusValueImg.transform.localScale = new Vector3(1, 1, 1);

						LeanTween.cancel(bonusValueImg.GetComponent<RectTransform>());
						LeanTween.cancel(resultObj.gameObject);
						LeanTween.scale(resultObj.gameObject, new Vector3(0, 0, 0), 1).setLoopPingPong(int.MaxValue);
						LeanTween.alpha(bonusValueImg.GetComponent<RectTransform>(), 1, 1).setLoopPingPong(int.MaxValue);
					}
					break;
			}
		}
		#endregion BONUS

		public void OnSpinCompleteOuter(string winNumber)
		{
		}

		public void OnSpinCompleteMid(string winNumber)
		{
			highlight.ShowResult(1, winNumber);
		}

		/// <summary>
		/// Inner-wheel completion ends the whole spin: highlight slot 2 marks the stop, GameFC is
		/// notified, the result is shown and the spin sound stops.
		/// </summary>
		public void OnSpinCompleteInner(string winNumber)
		{
			highlight.ShowResult(2, winNumber);
			gameS.SpinComplete();
			ShowBonusAfterSpin();
			gameS.audioManager.StopWheelSpin();
		}

	}
}
