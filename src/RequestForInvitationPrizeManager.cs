/*
 * Shows the invitation panel only while a PlayerPrefs flag is unset, and otherwise goes straight
 * on to the tutorial welcome step. Submitting a code sends it with the player id to the invitation
 * prize server and waits for the reply in a coroutine. The reply either credits coins and shows
 * the success panel, or shows an error message and enables the button again. Leaving by cancel or
 * through the success panel ends in UIManager_Tutorial.welcomeClicked.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class RequestForInvitationPrizeManager : MonoBehaviour
{
    public GameObject invitationPanel;
    public UPersian.Components.RtlText description;
    public Text inviteCode;
    public GameObject loading;
    public GameObject error;
    public Button submitButton;
    public GameObject successPanel;

    // Start is called before the first frame update
    void Start()
    {
        if (!invitationWasShowed())
        {
            invitationPanel.SetActive(true);

            // The flag is saved as soon as the panel opens, so quitting without submitting still
            // skips the panel next time.
            PlayerPrefs.SetInt("invitationShowed1", 1);
            PlayerPrefs.Save();

        }else
        {
            FindObjectOfType<UIManager_Tutorial>().welcomeClicked();
        }
    }

    bool invitationWasShowed()
    {
        int invitationShowed = PlayerPrefs.GetInt("invitationShowed1", 0);
        if (invitationShowed == 0)
        {
            return false;
        }
        return true;
    }


    public void submitClicked()
    {
        // Shows loading and disables submit while the request runs; showFailure reverses both so
        // the player can retry.
        description.text = "در حال بررسی...";
        loading.SetActive(true);
        error.SetActive(false);
        submitButton.interactable = false;


        requestForInvitationPrize(inviteCode.text);

    }

    public void requestForInvitationPrize(string inviteCode)
    {

        WWW www;

        // Player ids starting with local also send the device id, the escaped device model, a
        // fixed coin count and a first-run flag; other ids send only user id, code and version.
        if (MyAnalyticsManager.instance.Player.id.StartsWith("local"))
        {
            string address = Constants.requestForInvitationPrizeURL + "?userId=" 
                    + MyAnalyticsManager.instance.Player.id 
                    + "&inviteCode=" + inviteCode 
                    + "&device-id=" + SystemInfo.deviceUniqueIdentifier 
                    + "&deviceModel=" + WWW.EscapeURL(MyAnalyticsManager.instance.Player.deviceModel) 
                    + "&coins=" + 91 +
                    "&noNetworkAtFirstRun=1"
                    +"&version="+Application.version;

            www = new WWW(address);
        }
        else
        {
           
            www = new WWW(Constants.requestForInvitationPrizeURL + "?userId="
                + MyAnalyticsManager.instance.Player.id + "&inviteCode=" + inviteCode + "&version=" + Application.version);
        }

        StartCoroutine(requestForInvitationPrizeIE(www));

    }


    IEnumerator requestForInvitationPrizeIE(WWW www)
    {
        string res = string.Empty;
        yield return www;
        bool result;

        if (www.error == null)
        {


            // The reply body is -1, -2 or -3 for the three rejection cases, or else a coin count;
            // for example a reply of 50 credits 50 coins through the store before the success
            // panel shows.
            if (www.text.Equals("-1"))
            {
                res = "کد دعوت اشتباهه!";
                result = false;
            }
            else if (www.text.Equals("-2"))
            {
                res = "قبلا با این کد جایزه گرفتی!" ;
                result = false;
            }
            else if (www.text.Equals("-3"))
            {
                res = "این که کد دعوت خودته!"  ;
                result = false;
            }
            else if (int.TryParse(www.text, out int coin))
            {
                res = coin + " تا سکه گرفتی! ";
                result = true;
                GameManager.instance.getStoreInstance().giveCoins(coin);
            }
            else
            {
                // A reply that is no number did not come from the game's server.
                res = "برای گرفتن جایزه نیاز به اینترنت داری!";
                result = false;
            }


        }
        else
        {
            // A network error shows the same message as a reply that is not a number.
            res = "برای گرفتن جایزه نیاز به اینترنت داری!";
            result = false;

        }

        if (result)
        {
            showSuccessPanel();
        }else
        {
            showFailure(res);
        }
    }



    void showFailure(string res)
    {
        description.text = res;
        loading.SetActive(false);
        error.SetActive(true);
        submitButton.interactable = true;

    }

    void showSuccessPanel()
    {
        invitationPanel.SetActive(false);
        successPanel.SetActive(true);
        

    }

    public void startGameClickedInSuccessPanel()
    {
        successPanel.SetActive(false);
        FindObjectOfType<UIManager_Tutorial>().welcomeClicked();
    }

    public void cancelClicked()
    {
        invitationPanel.SetActive(false);
        FindObjectOfType<UIManager_Tutorial>().welcomeClicked();
    }

}
