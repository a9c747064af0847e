/*
 * Fills the name and email fields from the stored Options each time the form is shown. Submit
 * writes the fields and the account-holder toggle back to Options and then asks the
 * FirebaseController to create a user. Skip only marks the step as done.
 */
using UnityEngine;
using UnityEngine.UI;

public class DataEntryUI : MonoBehaviour
{
    void OnEnable()
    {
        Helpers.FindChild(gameObject, "Name", false).GetComponent<InputField>().text = Options.name;
        Helpers.FindChild(gameObject, "Email", false).GetComponent<InputField>().text = Options.emailAddress;
        if (Config.version == Version.RENTEVAN)
        {
            // The account holder toggle is hidden in RENTEVAN, and Submit still reads it.
            Helpers.FindChild(gameObject, "Account Holder", false).SetActive(false);
        }
    }

    public void Skip()
    {
        Options.enteredEmail = true;
    }

    public void Submit()
    {
        Options.name = Helpers.FindChild(gameObject, "Name", false).GetComponent<InputField>().text;
        Options.emailAddress = Helpers.FindChild(gameObject, "Email", false).GetComponent<InputField>().text;
        Options.registeredUser = Helpers.FindChild(gameObject, "Account Holder", false).GetComponent<Toggle>().isOn;
        // Both Skip and Submit set enteredEmail. In Submit it is stored before the user is
        // created, so it stays set whatever CreateUser does.
        Options.enteredEmail = true;

        Singleton<FirebaseController>.Instance.CreateUser(Options.name, Options.emailAddress, Options.registeredUser);

    }
}
