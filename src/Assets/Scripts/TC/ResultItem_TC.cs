/*
 * Writes a result entry's draw time and result strings into two text fields.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResultItem_TC : MonoBehaviour {

    public Text drawTimeTxt;
    public Text resultTxt;

    /// <summary>
    /// Updates result item
    /// </summary>
    public void UpdateResutlt(GameUtil.ResultHistory result)
    {
        drawTimeTxt.text = result.date;
        resultTxt.text = result.result;
    }
}
