/*
 * Drives a two-ring card wheel. A two-digit result string is split so that the first digit goes to
 * the outer wheel and the second to the inner wheel, and the same two digits pick the card value
 * text and the suit sprite shown in the result object. StartSpin starts both wheels, the spin
 * sound, the particles and the centre animation. The inner wheel's completion callback then
 * reports back to the parent Game20C and reveals the result and the bonus image.
 * ResetWheelComponents runs at the start of both StartSpin and SetWinPos, so each round begins
 * with tweens cancelled and the result hidden.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace SYVOLOR
{
	public class WheelController_20C : MonoBehaviour
	{

		public enum BonusType {
			NO_BONUS = 0, BONUS_1=1, BONUS_2=2
		}

		public BonusType bonusType;
		[Space]
		public GameObject centerWheel;		
		public Sprite[] bonusValSprite;
		[Space]
		public Image bonusValueImg;
		public Transform resultObj;
		public Sprite[] cardSuiteI;
		/// <summary>
		/// Indexed by the first digit of the result, so only digits 0 to 5 are valid; for example,
		/// "23" shows "Q".
		/// </summary>
		string[] cardValueI = { "A","K","Q","J","10","9" };
		[Space]
		[Header("Wheels")]
		public Wheel_20C outerWheel;
		public Wheel_20C innerWheel;

		[Header("Highlights")]
		public Highlight_20C highlight;

		public ParticleSystem fireParticles;
		/// <summary>
		/// Records whether the latest StartSpin was a bonus spin; ShowBonusOnReset only starts its
		/// pulsing tweens when this is true.
		/// </summary>
		bool prevBonusSpin;
		/// <summary>
		/// Searches this object and its parents for Game20C on every access; the result is not
		/// cached.
		/// </summary>
		private Game20C gameS{
			get{
				return gameObject.GetComponentInParent<Game20C>();
			}
		}

		public void Reset(){
			outerWheel.Reset();
			innerWheel.Reset();
			highlight.ResetResult();
			ResetWheelComponents();
		}

		void Awake()
		{
			// Setting the delegates to null first drops any handlers already attached, so after
			// Awake each wheel holds exactly one handler.
			outerWheel.OnSpinComplete = null;
			innerWheel.OnSpinComplete = null;
			outerWheel.OnSpinComplete += OnSpinCompleteOuter;
			innerWheel.OnSpinComplete += OnSpinCompleteInner;

			ResetWheelComponents();

			coinPS.gameObject.SetActive(false);
		}

		public ParticleSystem coinPS;
		public void ThrowCoins(){
			coinPS.gameObject.SetActive(true);
			coinPS.Play();
			gameS.PlayMusic(GameUtil.Music.COIN_ANIMATION);
		}
			
		/// <summary>
		/// Splits the digits the same way as StartSpin but uses the immediate variant and skips the
		/// sound, particles, centre animation and result text; winNum needs at least two characters
		/// or Substring throws.
		/// </summary>
		internal void SetWinPos(string winNum){
			ResetWheelComponents();
			string outerWinNum = winNum.Substring(0,1); // outer wheel
			string innerWinNum = winNum.Substring(1,1); // inner wheel
			outerWheel.StartRotationImmediate(outerWinNum);
			innerWheel.StartRotationImmediate(innerWinNum);
		}


		internal void StartSpin(string winNum, bool bonusS, int bonusV)
		{
			ResetWheelComponents();

			gameS.audioManager.StartWheelSpin();

			fireParticles.Play();
		
			// Kept for ShowBonusOnReset, which runs later and needs to know whether this spin
			// carried a bonus.
			prevBonusSpin = bonusS;
			string outerWinNum = winNum.Substring(0,1); // outer wheel
			string innerWinNum = winNum.Substring(1,1); // inner wheel

			outerWheel.StartRotation(outerWinNum);
			innerWheel.StartRotation(innerWinNum);

			// Passes the field's own value, so the centre animation follows whatever bonusType
			// already holds; this call does not change it.
			CentreWheelAnim(bonusType);

			// bonusV is 1-based here: bonusV 2 selects bonusValSprite[1], and a value of 0 or one
			// above the array length throws.
			if (gameS.playerBonus && bonusS){
				bonusValueImg.sprite = bonusValSprite[bonusV-1];
			}else{
				bonusValueImg.sprite = bonusValSprite[0];
			}
			// Hidden until the inner wheel finishes and ShowBonusAfterSpin activates it; the text
			// is filled in now so that it is ready then.
			resultObj.gameObject.SetActive(false);
			UpdateWinNumber(winNum);
		}


		/// <summary>
		/// An empty string hides the card text and suit image. Otherwise the first two characters
		/// must each parse as a digit, with the first indexing cardValueI and the second indexing
		/// cardSuiteI.
		/// </summary>
		public void UpdateWinNumber(string number){
			if (number != string.Empty){
				resultObj.GetChild(0).GetComponent<Text>().enabled = true;
				resultObj.GetChild(1).GetComponent<Image>().enabled = true;
				int outerVal = int.Parse(number.Substring(0,1));
				int innerVal = int.Parse(number.Substring(1,1));
				resultObj.GetChild(0).GetComponent<Text>().text = cardValueI[outerVal];
				resultObj.GetChild(1).GetComponent<Image>().sprite = cardSuiteI[innerVal];
			}else{
				resultObj.GetChild(0).GetComponent<Text>().enabled = false;
				resultObj.GetChild(1).GetComponent<Image>().enabled = false;
			}
		}

		/// <summary>
		/// Stores the type and plays "IdleSpin" for NO_BONUS or "2xAnim" for either bonus type.
		/// </summary>
		void CentreWheelAnim(BonusType bonusT){
			bonusType = bonusT;
			switch (bonusT) {
			case BonusType.NO_BONUS:
				centerWheel.GetComponent<Animator>().Play("IdleSpin");
				break;
			default:
				centerWheel.GetComponent<Animator>().Play("2xAnim");
				break;
			}
		}

		internal void AddListeners()
		{
			outerWheel.OnSpinComplete += OnSpinCompleteOuter;
			innerWheel.OnSpinComplete += OnSpinCompleteInner;
		}

		internal void RemoveListeners()
		{
			outerWheel.OnSpinComplete -= OnSpinCompleteOuter;
			innerWheel.OnSpinComplete -= OnSpinCompleteInner;
		}

		public void ResetWheelComponents(){
			highlight.ResetResult();

			// Tweens are cancelled before positions and scales are restored; otherwise a running
			// tween would keep overwriting them on later frames.
			LeanTween.cancel(bonusValueImg.gameObject);
			LeanTween.cancel(resultObj.gameObject);
			bonusValueImg.color = new Color(255,255,255,255);
			bonusValueImg.transform.localPosition = new Vector3(0,0,0);
			bonusValueImg.transform.localScale = new Vector3(1,1,1);
			bonusValueImg.gameObject.SetActive(false);
			resultObj.localPosition = Vector3.zero;
			resultObj.localScale = new Vector3(1,1,1);
			resultObj.gameObject.SetActive(false);
			UpdateWinNumber(string.Empty);
		}

		public void ShowBonusBeforeSpin(){

		}

		/// <summary>
		/// Only BONUS_2 leaves the bonus image visible, lifting the result 10 units to make room;
		/// the other types hide the image and centre the result.
		/// </summary>
		public void ShowBonusAfterSpin(){
			switch (bonusType) {
			case BonusType.BONUS_1:
				bonusValueImg.gameObject.SetActive(false);
				resultObj.localPosition = Vector3.zero;
				break;
			case BonusType.BONUS_2:
				bonusValueImg.gameObject.SetActive(true);
				resultObj.localPosition = new Vector3(0,10,0);
				break;
			case BonusType.NO_BONUS:
				bonusValueImg.gameObject.SetActive(false);
				resultObj.localPosition = Vector3.zero;
				break;
			}
			resultObj.gameObject.SetActive(true);
		}

		/// <summary>
		/// For BONUS_2 the bonus image shrinks to half size and slides 50 units down over 0.3
		/// seconds; the other types just show it in place.
		/// </summary>
		public void ShowBonusOnSpin(){
			LeanTween.cancel(bonusValueImg.GetComponent<RectTransform>());
			LeanTween.cancel(resultObj.gameObject);
			bonusValueImg.gameObject.SetActive(true);
			switch (bonusType) {
			case BonusType.BONUS_2:
				LeanTween.scale(bonusValueImg.GetComponent<RectTransform>(),new Vector3(0.5f,0.5f,0.5f),0.3f);
				LeanTween.moveLocal(bonusValueImg.gameObject,new Vector3(0,-50,0),0.3f);
				break;
			}
		}

		/// <summary>
		/// Runs only when the player has a bonus, the type is not NO_BONUS and the last spin was a
		/// bonus spin. It starts ping-pong loops with int.MaxValue repeats: the result scales to
		/// zero and back while the bonus image fades in from transparent, and both keep looping
		/// until they are cancelled.
		/// </summary>
		public void ShowBonusOnReset(){
			if (gameS.playerBonus){
				switch (bonusType) {
				case BonusType.NO_BONUS:
					break;
				case BonusType.BONUS_1:
				case BonusType.BONUS_2:
					if(prevBonusSpin){
						bonusValueImg.gameObject.SetActive(gameS.playerBonus);
						bonusValueImg.transform.localPosition = new Vector3(0,0,0);
						resultObj.localPosition   = new Vector3(0,0,0);
						bonusValueImg.color = new Color(255,255,255,0);
						bonusValueImg.transform.localScale = new Vector3(1,1,1);
						LeanTween.cancel(bonusValueImg.GetComponent<RectTransform>());
						LeanTween.cancel(resultObj.gameObject);
						LeanTween.scale(resultObj.gameObject,new Vector3(0f,0f,0f),1f).setLoopPingPong(int.MaxValue);
						LeanTween.alpha(bonusValueImg.GetComponent<RectTransform>(),1,1f).setLoopPingPong(int.MaxValue);
					}
					break;
				}
			}
		}

		public void OnSpinCompleteOuter(string winNumber)
		{

		}

		/// <summary>
		/// The round is finished from the inner wheel's callback alone; the outer callback does
		/// nothing.
		/// </summary>
		public void OnSpinCompleteInner(string winNumber)
		{
			gameS.SpinComplete();

			ShowBonusAfterSpin();
			gameS.audioManager.StopWheelSpin();			
		}		

	}
}
