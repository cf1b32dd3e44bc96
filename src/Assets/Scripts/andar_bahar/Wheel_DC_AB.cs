/*
 * Spins one wheel to a chosen slot. A digit string is mapped through gameItemNumber to a slot
 * index and turned into a target angle that includes several full turns. A coroutine reaches that
 * angle along the first animation curve, then reports the number through OnSpinComplete unless the
 * spin was immediate.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Wheel_DC_AB : MonoBehaviour
{
    private float anglePerItem;
    public List<int> prize;
    public List<AnimationCurve> animationCurves;
    public bool clockwise;
    public int[] gameItemNumber;
    int itemNumber;
    float maxAngle;
    public int randomTime;
    public float swNum;

    public Action<string> OnSpinComplete;

    // Use this for initialization
    void Awake()
    {
        // For example, 10 prizes give 36 degrees per slot.
        anglePerItem = 360f / prize.Count;
    }
    //_____________________________________
    public void StartRotation(string number)
    {
        itemNumber = gameItemNumber[int.Parse(number)];//Index of the array...

        // For example, randomTime 5 and slot 3 at 36 degrees give 1908 degrees, or -1692 in the
        // other direction. The spin lasts swNum times randomTime seconds.
        if (clockwise)
            maxAngle = 360 * randomTime + itemNumber * anglePerItem;
        else
            maxAngle = -360 * randomTime + itemNumber * anglePerItem;
        StartCoroutine(SpinTheWheel(swNum * randomTime, maxAngle, number , false));
    }
    //_____________________________________

    public void StartRotationImmediate(String number)
    {
        itemNumber = gameItemNumber[int.Parse(number)];

        if (clockwise)
            maxAngle = 360 * randomTime + itemNumber * anglePerItem;
        else
            maxAngle = -360 * randomTime + itemNumber * anglePerItem;

        // A zero duration skips the loop and snaps straight to the final angle without raising a
        // callback.
        StartCoroutine(SpinTheWheel(0, maxAngle, number, true));
    }

    IEnumerator SpinTheWheel(float time, float maxAngle , string number , bool immidiate)
    {
        float timer = 0.0f;
        float startAngle = transform.eulerAngles.z;
        // Subtracting the start angle makes the wheel finish at the absolute maxAngle, whatever
        // its current rotation.
        maxAngle -= startAngle;
        int animationCurveNumber = 0;

        while (timer < time)
        {
            //to calculate rotation
            float angle = maxAngle * animationCurves[animationCurveNumber].Evaluate(timer / time);
            transform.eulerAngles = new Vector3(0.0f, 0.0f, angle + startAngle);
            timer += Time.deltaTime;
            yield return 0;
        }

        transform.eulerAngles = new Vector3(0.0f, 0.0f, maxAngle + startAngle);
        if(!immidiate)
        if(OnSpinComplete != null)
        OnSpinComplete(number);


    }

    internal void Reset()
    {
        transform.eulerAngles = new Vector3(0.0f, 0.0f, 0.0f);
    }
}
