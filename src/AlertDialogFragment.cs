/*
 * Builds a one-button Android alert dialog from an optional title, message and button text. Any of
 * these that is null, empty or whitespace is replaced with a fixed default, and OnOKClicked is
 * raised when the button is pressed.
 */
using Android.App;
using Android.OS;
using System;


namespace ElbeRel
{
    public class AlertDialogFragment : DialogFragment
    {
        // public properties
        public string DialogTitle { get; set; }
        public string DialogMessage { get; set; }
        public string OKText { get; set; }       
        
        // events
        public event EventHandler OnOKClicked;

        // overidden methods
        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            // The properties are read only here, when the dialog is created, so they must be set
            // before the fragment is shown.
            string title = string.IsNullOrWhiteSpace(DialogTitle) ? "Alert" : DialogTitle;
            string message = string.IsNullOrWhiteSpace(DialogMessage) ? "This is a alert" : DialogMessage;
            string okAction = string.IsNullOrWhiteSpace(OKText) ? "OK" : OKText;

            var alert = new AlertDialog.Builder(Activity);

            alert.SetPositiveButton(okAction,  (sender, args) =>
            {
                // The null check skips raising the event when no handler is attached; handlers
                // receive this fragment as sender and null event args.
                if (OnOKClicked != null)
                {
                    OnOKClicked(this, null);
                }

            });

            alert.SetMessage(message);
            alert.SetTitle(title);
            return alert.Create();
        }
    }
}
