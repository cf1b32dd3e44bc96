/*
 * Spins this transform about z so that the slot for a result number comes to rest, easing along
 * the first animation curve. The result number is then reported through OnSpinComplete.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;
using SFSLitJson;

public class Wheel_STW : MonoBehaviour
{

    public List<int> prize;
    public List<AnimationCurve> animationCurves;

    private float anglePerItem;
    public bool clockwise = false;

    public int[] gameItemNumber;
    int itemNumber = 0;

    float maxAngle = 0f;

    public float swNum;

    public int randomTime;
    public System.Action<string> OnSpinComplete;

    private void Awake()
    {
        // Degrees per slot; 12 prizes give 30.
        anglePerItem = 360f / prize.Count;
    }

    /// <summary>
    /// The number maps through gameItemNumber to a slot, and the target is randomTime full turns
    /// plus the slot angle: randomTime 5 and slot 3 at 30 degrees give 1890 clockwise or −1710
    /// otherwise, run over swNum × randomTime seconds.
    /// </summary>
    public void StartRotation(string number)
    {
        itemNumber = gameItemNumber[int.Parse(number)];

        if (clockwise)
        {
            maxAngle = (360 * randomTime) + (itemNumber * anglePerItem);
        }
        else
        {
            maxAngle = (-360 * randomTime) + (itemNumber * anglePerItem);
        }
        StartCoroutine(SpinTheWheel(swNum * randomTime, maxAngle, number,false));
    }

 
    /// <summary>
    /// A time of 0 skips the animation loop, so the wheel snaps to the end angle and OnSpinComplete
    /// is not raised.
    /// </summary>
    public void StartRotationImmediate(string number)
    {
        itemNumber = gameItemNumber[int.Parse(number)];

        if (clockwise)
        {
            maxAngle = (360 * randomTime) + (itemNumber * anglePerItem);
        }
        else
        {
            maxAngle = (-360 * randomTime) + (itemNumber * anglePerItem);
        }
        StartCoroutine(SpinTheWheel(0, maxAngle, number,true));
    }
    IEnumerator SpinTheWheel(float time, float maxAngle, string number,bool immidiate)
    {
        float timer = 0.0f;
        float startAngle = transform.eulerAngles.z;
        // Turns the absolute target into a delta from the current z angle, which Unity reports in
        // the range 0–360.
        maxAngle = maxAngle - startAngle;

        int animationCurveNumber = 0;

        while (timer < time)
        {

            float angle = maxAngle * animationCurves[animationCurveNumber].Evaluate(timer / time);
            transform.eulerAngles = new Vector3(0.0f, 0.0f, angle + startAngle);
            timer += Time.deltaTime;
            yield return 0;
        }

        if (!immidiate)
        {
        if (OnSpinComplete != null)
            OnSpinComplete(number);
        }
        // The final snap lands exactly on the target after the curve; on the animated path it runs
        // after OnSpinComplete.
        transform.eulerAngles = new Vector3(0.0f, 0.0f, maxAngle + startAngle);
    }
    internal void Reset()
    {
        transform.eulerAngles = new Vector3(0f, 0f, 0f);
    }
}
