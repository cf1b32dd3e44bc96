using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace SC1 {
    /// <summary>
    /// Manages individual wheel
    /// </summary>

    public class Wheel_SC : MonoBehaviour {
        //Angle per item in wheel i.e number of rotation values
        private float anglePerItem;
        //value of wheel rotations
        public List<int> prize;
        //animation curves
        public List<AnimationCurve> animationCurves;
        //rotaion direction clockwise or counter clockwise
        public bool clockwise;
        //item numbers on wheel [0,1,2,... ,41]
        public int[] gameItemNumber;
        //current item to display
        private int itemNumber;

        private float maxAngle;
        public int randomTime;

        //time of wheel spin used in coroutine
        public float swNum;

        public Action<string> OnSpinComplete;

        //calculate individual rotation value per item
        private void Awake() {
            // prize.Count must be non-zero; with 10 prizes, each item spans 36 degrees.
            anglePerItem = 360f / prize.Count;
        }

        //calculate and start wheel rotation
        public void StartRotation(string number) {

            // The drawn number is mapped to a slot on the wheel through gameItemNumber, so it must
            // parse as an int inside that array's bounds.
            itemNumber = gameItemNumber[int.Parse(number)];

            if (clockwise) {
                // Full turns plus the slot offset: with randomTime 3, slot 4 and 36 degrees per
                // item, the target is 1080 + 144 = 1224.
                maxAngle = (360 * randomTime) + (itemNumber * anglePerItem);
            } else {
                // Only the full turns are negated, so the slot offset lands on the same face in
                // either direction.
                maxAngle = -(360 * randomTime) + (itemNumber * anglePerItem);
            }

            // Duration grows with the number of turns, at swNum seconds per turn.
            StartCoroutine(SpinTheWheel(swNum * randomTime, maxAngle, number, false));
        }

        public void StartRotationImmediate(string number) {

            itemNumber = gameItemNumber[int.Parse(number)];

            if (clockwise) {
                maxAngle = (360 * randomTime) + (itemNumber * anglePerItem);
            } else {
                maxAngle = -(360 * randomTime) + (itemNumber * anglePerItem);
            }

            // With zero time the loop never runs, so the wheel snaps straight to the target and
            // OnSpinComplete is not raised.
            StartCoroutine(SpinTheWheel(0, maxAngle, number, true));
        }

        //coroutine for wheel rotation synced with curretn time
        private IEnumerator SpinTheWheel(float time, float maxAngle, string number, bool immidiate) {
            float timer = 0.0f;
            float startAngle = transform.eulerAngles.z;
            // Turns the target into a delta from the current angle so the curve scales only the
            // remaining rotation; the final angle is still the absolute target.
            maxAngle -= startAngle;

            int animationCurveNumber = 0;

            while (timer < time) {
                //to calculate rotation
                float angle = maxAngle * animationCurves[animationCurveNumber].Evaluate(timer / time);
                //to apply rotation
                transform.eulerAngles = new Vector3(0.0f, 0.0f, angle + startAngle);
                timer += Time.deltaTime;
                yield return 0;
            }

            // Sets the exact target, because the last frame of the loop can stop short of the end
            // of the curve.
            transform.eulerAngles = new Vector3(0.0f, 0.0f, maxAngle + startAngle);
            //Callback for completed rotation
            if (!immidiate)
                if (OnSpinComplete != null)
                    OnSpinComplete(number);
        }

        internal void Reset() {
            transform.eulerAngles = new Vector3(0f, 0f, 0f);
        }
    }
}
