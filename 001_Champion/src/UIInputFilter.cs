/*
 * Restricts the characters in the UIInput on the same object according to a FilterType, either as
 * each character is typed or once on submit. Start installs CustomValidate as onValidate for
 * Always mode, or puts OnSubmit first among the submit handlers for Submit mode. Rejected
 * characters become '\0', and a localized alert can be shown at most once per frame.
 */
using Evdebex;
using UnityEngine;

[RequireComponent (typeof (UIInput))]
public class UIInputFilter : MonoBehaviour
{
    public enum CheckType
    {
        Always,
        Submit,
    }

    [SerializeField] private CheckType checkType = CheckType.Submit;
    [SerializeField] private bool showAlert = true;
    [SerializeField] private FilterType _filterType;

    private string alertTitle;
    private string alertMessage;
    private string alertButton;
    private float lastAlertTime;
    private UIInput input;

    void Start ()
    {
        input = GetComponent<UIInput>();
        
        if (input == null)
            return;

        switch (checkType)
        {
            case CheckType.Always:
                input.onValidate = CustomValidate;
                break;

            case CheckType.Submit:
                // Inserted at index 0 so the filtered value is written before any other submit
                // handler reads it.
                input.onSubmit.Insert (0, new EventDelegate (this, "OnSubmit"));
                break;
        }
    }

    void OnSubmit ()
    {
        // The filter is attached only while Validate runs and is removed afterwards, so ordinary
        // typing stays unfiltered in Submit mode.
        input.onValidate = CustomValidate;

        string value = input.value;
        string validated = input.Validate (value);

        // A difference between the two strings means at least one character was rejected.
        if (!value.Equals (validated) && showAlert)
            ShowAlert ();

        input.onValidate = null;
        input.value = validated;
    }

    public char CustomValidate (string text, int pos, char ch)
    {
        if (!CheckPermission (ch))
        {
            // In Submit mode the per-character alert is suppressed, and OnSubmit raises a single
            // alert for the whole value instead.
            if (showAlert && checkType == CheckType.Always)
                ShowAlert (ch);

            return '\0';
        }

        return ch;
    }

    bool CheckPermission (char ch)
    {
        return ch.CheckPermission (_filterType);
    }

    void ShowAlert (char ch = '\0')
    {
        // Time.time does not change within a frame, so several rejections in one frame raise only
        // one alert.
        if (lastAlertTime == Time.time)
            return;

        if (string.IsNullOrEmpty (alertTitle))
            alertTitle = Evdebex.Xml.BaseTable<Evdebex.StringTable.LangId, System.Collections.Generic.Dictionary<string, string>, Evdebex.StringTable.StringContainer, Evdebex.StringTable.StringTable>.Instance.GetItem ("InputAlert_Title");

        if (string.IsNullOrEmpty (alertMessage))
        {
            // The message id is built from the filter name, so a filter named X looks up
            // "InputAlert_Message_X". Each of the three strings is looked up once and then cached.
            string stringId = string.Format ("InputAlert_Message_{0}", _filterType.ToString ());
            alertMessage = Evdebex.Xml.BaseTable<Evdebex.StringTable.LangId, System.Collections.Generic.Dictionary<string, string>, Evdebex.StringTable.StringContainer, Evdebex.StringTable.StringTable>.Instance.GetItem (stringId);
        }

        if (string.IsNullOrEmpty (alertButton))
            alertButton = Evdebex.Xml.BaseTable<Evdebex.StringTable.LangId, System.Collections.Generic.Dictionary<string, string>, Evdebex.StringTable.StringContainer, Evdebex.StringTable.StringTable>.Instance.GetItem ("Common_Confirmation");

        EtceteraAndroid.showAlert (alertTitle, alertMessage, alertButton);

        lastAlertTime = Time.time;
    }
}
