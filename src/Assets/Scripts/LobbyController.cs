/*
 * Sets up the lobby once it is joined by showing only the game buttons assigned to the player and
 * switching the UI to the lobby state through UIManager. EnableTabAt shows one game tab by index
 * with a staggered pop-in of its icons and hides the other tabs.
 */
using Aptitude;
using UnityEngine;
using Sfs2X.Entities.Data;
using UnityEngine.UI;

public class LobbyController : MonoBehaviour
{

    public bool canShowBanner;

    public GameObject gameBanner;

    public GameTab[] gameTabs;

    public GameObject[] gameButtons;

    void Awake()
    {
        canShowBanner = false;
    }

    void Start()
    {

        gameBanner.SetActive(false);

    }

    public void OnLobbyJoined()
    {

        if (gameButtons.Length > 0)
        {
            foreach (var item in gameButtons)
            {
                item.SetActive(false);
            }

            // A button is shown only if its GameObject name exactly equals an assigned game
            // string; names with no matching button are skipped.
            foreach (string game in GameController.Instance.assginedGames)
            {
                for (int i = 0; i < gameButtons.Length; i++)
                {
                    if (gameButtons[i].name == game)
                    {
                        gameButtons[i].SetActive(true);
                    }
                }
            }
        }
        UIManager.Instance.ChangeState(LobbyState.LOBBY);

        if (canShowBanner)
        {
            gameBanner.SetActive(false);
        }
        else
        {
            gameBanner.SetActive(false);
        }
    }

    /// <summary>
    /// An index outside the array hides every tab; counter tracks each tab's position in the
    /// foreach.
    /// </summary>
    void EnableTabAt(int index)
    {

        int counter = 0;

        foreach (GameTab tab in gameTabs)
        {

            if (counter == index)
            {
                tab.tab.SetActive(true);

                tab.titleTxt.gameObject.SetActive(true);

                for (int i = 0; i < tab.tab.transform.childCount; i++)
                {
                    Image image = tab.tab.transform.GetChild(i).GetComponent<Image>();

                    // Icons start at zero scale so the tween below grows them in.
                    tab.tab.transform.GetChild(i).localScale = new Vector3(0f, 0f, 0f);

                    Sprite sprite = tab.tab.transform.GetChild(i).GetComponent<GameIcon>().normalSprite;

                    if (sprite != null)
                    {
                        image.sprite = sprite;
                    }

                }

                for (int i = 0; i < tab.tab.transform.childCount; i++)
                {
                    // Each icon grows to full size over 0.3 s after a delay of i/(2·childCount);
                    // with 4 icons the delays are 0, 0.125, 0.25 and 0.375 s.
                    LeanTween.scale(tab.tab.transform.GetChild(i).GetComponent<RectTransform>(), new Vector3(1f, 1f, 1f), 0.3f).setDelay(i / (tab.tab.transform.childCount * 2f)).setEaseInOutBack();
                }
            }
            else
            {

                for (int i = 0; i < tab.tab.transform.childCount; i++)
                {
                    tab.titleTxt.gameObject.SetActive(false);

                }

                tab.tab.SetActive(false);
            }

            counter++;

        }
    }

}
