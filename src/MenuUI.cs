/*
 * Sets up and refreshes the menu's login button, which depends on `Config.version`. `RENTEVAN`
 * shows the Facebook button and takes its label from `FacebookController` every frame. The other
 * edition shows the plain Login button and switches its label between "Login" and "Logout" only
 * when `Options.isLoggedIn` changes, tracked through `wasLoggedIn`.
 */
using UnityEngine;
using UnityEngine.UI;
using FBUnity = Facebook.Unity;
using TMPro;

public class MenuUI : MonoBehaviour
{
    Button loginButton;
    bool wasLoggedIn;

    void OnEnable()
    {
        // This first toggle is immediately overridden by the branches below.
        Helpers.FindChild(gameObject, "Login", true).SetActive(Config.version == Version.Bradenex);

        if (Config.version == Version.RENTEVAN)
        {
            Helpers.FindChild(gameObject, "Login", true).SetActive(false);
            loginButton = Helpers.FindChild(gameObject, "Login to Facebook", true).GetComponent<Button>();
            loginButton.gameObject.SetActive(true);
            loginButton.GetComponentInChildren<TextMeshProUGUI>().text = Singleton<FacebookController>.Instance.GetLogInButtonText();
        }
        else
        {
            Helpers.FindChild(gameObject, "Login", true).SetActive(true);
            Helpers.FindChild(gameObject, "Login to Facebook", true).SetActive(false);
            loginButton = Helpers.FindChild(gameObject, "Login", true).GetComponent<Button>();
            loginButton.GetComponentInChildren<TextMeshProUGUI>().text = !Options.isLoggedIn ? "Login" : "Logout";
        }
    }

    private void Update()
    {
        if (Config.version == Version.RENTEVAN)
        {
            loginButton.GetComponentInChildren<TextMeshProUGUI>().text = Singleton<FacebookController>.Instance.GetLogInButtonText();

            // This branch takes the label from `FacebookController` every frame regardless, so
            // `wasLoggedIn` is only kept in step here.
            if (wasLoggedIn != Options.isLoggedIn)
            {
                wasLoggedIn = Options.isLoggedIn;
            }
        } else if (Config.version == Version.Bradenex && wasLoggedIn != Options.isLoggedIn)
        {
            loginButton.GetComponentInChildren<TextMeshProUGUI>().text = !Options.isLoggedIn ? "Login" : "Logout";
            wasLoggedIn = Options.isLoggedIn;
        }
    }
}
